/// <summary>
/// What a gem does in Classic mode: a level-0 gem bombs its neighbours, a higher one clears the board.
/// </summary>
public enum GemEffectType
{
	BOMB,
	CLEAR_ALL
}
