/*
 * Holds the blocks removed as one line, in the order they were added, along with the score and
 * effect values set for that line. A nested enumerator indexes the live list so the blocks can be
 * used in foreach.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  사라지는 블록의 리스트. foreach 하기 위해서 IEnumerable를 구현한 클래스
///  foreach는 IEnumerable를 구현해야 동작한다.
/// </summary>
public class RemoveLine : IEnumerable
{
	//  라인에서 지워진 볼때 나오는 점수
	[HideInInspector] public int point = 0;	
	//  점수 이펙트 크기
	[HideInInspector] public float effectScale = 0;
	//  점수 이펙트 딜레이 시간
	[HideInInspector] public float effectDelayTime = 0;
	//  점수 이펙트 색
	[HideInInspector] public Color effectColor = Color.black;
	//  점수 이펙트 위치
	[HideInInspector] public Vector3 effectPosition = Vector3.zero;
	
	private List<Block> blocks = new List<Block>();
	
	public RemoveLine()
	{
	}		
	
	public RemoveLine(List<Block> newBlocks)
	{
		this.Add(newBlocks);
	}
	
	public IEnumerator GetEnumerator()
	{
		return new RemoveLineEnumerator(this);
	}	
	
	~RemoveLine()
	{
		Clear();
	}
	
	public void Add(Block newBlock)
	{
		// Duplicates are not checked, so a block added twice is visited twice.
		blocks.Add(newBlock);		
	}
	
	public void Add(Block[] newBlocks)
	{
		foreach(Block newBlock in newBlocks)
			blocks.Add(newBlock);		
	}
	
	public void Add(List<Block> newBlocks)
	{
		foreach(Block newBlock in newBlocks)
			blocks.Add(newBlock);		
	}
	
	public void Clear()
	{
		blocks.Clear();
	}
	
	public int Count
	{
		get { return blocks.Count; }		
	}
	
	/// <summary>
	/// Returns the upper middle: 5 blocks give index 2, 4 blocks also give index 2, and an empty
	/// list gives null.
	/// </summary>
	public Block GetBlockAtCenter()
	{
		if(blocks.Count > 0)
			return blocks[blocks.Count/2];
		
		return null;
	}
	
	public List<Gem> GetGems()
	{
		List<Gem> gems = new List<Gem>();
		
		foreach(Block block in blocks)
		{
			if(block is Gem)
				gems.Add((Gem)block);
		}
		
		return gems;
	}
	
	//==========================================================
	private class RemoveLineEnumerator : IEnumerator
	{
		RemoveLine rl;
		int position = -1;
	
		public RemoveLineEnumerator(RemoveLine rl)
		{
			this.rl = rl;
		}
	
		public bool MoveNext()
		{
			// Count is read on each call, so blocks added mid-loop are reached, and an empty list
			// ends at once.
			if(position < rl.blocks.Count-1)
			{
				position++;
				return true;
			}
			return false;
		}
	
		public object Current
		{
			// Valid only after MoveNext returned true; at -1 the list indexer throws.
			get { return rl.blocks[position];}
 		}
	
		public void Reset()
		{
			position = -1;
		}
	}
}
