/*
 * Runs an 8-row by 6-column match-three board as a Unity component: it owns a grid of nodes, fills
 * them with pooled block prefabs, moves blocks between nodes, finds runs of equal blocks, and
 * removes, refills, shuffles or shakes the board. Each public operation starts block motion or
 * timed effects, then a coroutine that waits until no block is in MOVE or for a computed delay
 * before raising triggerEventHandler with the matching EVENT_TYPE. Match data passes through
 * shared state: removeLines, block remove flags, RemoveDeck's gem list and
 * Gem.SUM_DELAY_TIME_BY_BOMB.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("FruitsDash/Table")]
public class Table : MonoBehaviour {

    /// <summary>
    /// Kinds sent through triggerEventHandler; each names the operation whose coroutine has just
    /// finished waiting.
    /// </summary>
    public enum EVENT_TYPE {
        COMPLETE = 0,
        COMPLETE_SHUFFLE,
        COMPLETE_EXCHANGE,
        COMPLETE_EXCHANGE_CANCEL,
        COMPLETE_REMOVE_BLOCKS,
        COMPLETE_DOWN_BLOCKS,
        COMPLETE_CLEAR_BLOCKS,
        COMPLETE_SHAKE_BLOCKS,
        COMPLETE_REMOVE_GEMS
    }

    /// <summary>
    /// Integer values are used directly as slot indexes into the four-slot array from
    /// GetNeighborBlocksAtNode.
    /// </summary>
    public enum Neighbor {
        LEFT = 0,
        RIGHT,
        UP,
        DOWN
    }

    public delegate void TriggerDelegate(TableEventParam param);
    public event TriggerDelegate triggerEventHandler;

    /// <summary>
    /// Logs, then calls every subscriber of triggerEventHandler; with no subscriber the event is
    /// only logged and dropped.
    /// </summary>
    void SetTrigger(TableEventParam param) {
        Debug.Log("Table SetTrigger event:" + param.eventType);
        if (triggerEventHandler != null) {
            Debug.Log("Table SetTrigger triggerEventHandler:" + param.eventType);
            triggerEventHandler(param);
        }
    }

    /// <summary>
    /// Spacing in world units between nodes: the node at row 2, column 3 sits at (60, 40, 0).
    /// </summary>
    private const float GRID_ROW = 20.0f;
    private const float GRID_COLUMN = 20.0f;
    public const int NEIGHBOR_MAX = 4;

    /// <summary>
    /// A fixed board cell: row, column and position stay the same for its life, while block changes
    /// as blocks move, are removed or created.
    /// </summary>
    [System.Serializable]
    public class Node {
        public int row;
        public int column;
        public Block block;
        /// <summary>
        /// Eight surrounding nodes, set by Awake; see there for the index order.
        /// </summary>
        public Node[] neighbors = new Node[8];

        private Vector3 position = Vector3.zero;

        public Node(int row, int column) {
            this.row = row;
            this.column = column;
            position = new Vector3(this.column * GRID_COLUMN, this.row * GRID_ROW, 0);
        }

        public Vector3 Position {
            get { return position; }
        }

        public void SetNeighborNodes(Node[] nodes) {
            neighbors = nodes;
        }
    }

    public GameManager gameMgr;
    /// <summary>
    /// Indexed [row, column]; row 0 has the lowest y, since a node's y is row × 20.
    /// </summary>
    public Node[,] nodes = new Node[TABLE_ROW, TABLE_COLUMN];

    public const int TABLE_ROW = 8;
    public const int TABLE_COLUMN = 6;
    /// <summary>
    /// A new block starts at y = 220 + 20 × row and moves to 20 × row, so every block falls 220
    /// units; row 3 starts at 280 and stops at 60.
    /// </summary>
    private const int TABLE_CREATE_START_POSITION_Y = 220;
    /// <summary>
    /// ClearBlocks sends each block to -240 + 20 × row, 240 units below its node.
    /// </summary>
    private const int POSITION_Y_OF_CLEAR_BLOCK = -240;

    private const float SPEED_OF_SHUFFLE = 350f;
    private const float SPEED_OF_EXCHANGE = 400;
    private const float SPEED_OF_DOWN_BLOCKS = 600;
    private const float SPEED_OF_CLEAR_BLOCKS = 1000;

    /// <summary>
    /// Prefab arrays picked from at random by CreateBlock and CreateGem; SetBlocks and SetGems must
    /// fill them before either is called.
    /// </summary>
    private Block[] blocks;
    private Gem[] gems;
    /// <summary>
    /// One array reused by every GetNeighborBlocksAtNode call, so each call overwrites the array an
    /// earlier call returned.
    /// </summary>
    private Block[] neighborBlocks = new Block[NEIGHBOR_MAX];

    /// <summary>
    /// Running total of lines removed, added to by RemoveBlocks and not reset in this class; it is
    /// sent as nValue of COMPLETE_REMOVE_BLOCKS.
    /// </summary>
    [HideInInspector]
    public int sumOfRemoveLines;

    [HideInInspector]
    public List<Block> lastExchangedBlocks = new List<Block>();
    
    [HideInInspector]
    public List<Block> hintableBlocks = new List<Block>();

    /// <summary>
    /// Working run of equal blocks during CollectionRemoveLines; RemovableBlock compares each new
    /// block with its last entry.
    /// </summary>
    private List<Block> removableBlocks = new List<Block>();
    [HideInInspector]
    public List<RemoveLine> removeLines = new List<RemoveLine>();

    /// <summary>
    /// A run of 3 is removed; a run of 4 or more also turns its center block into a gem.
    /// </summary>
    public const int MINIMUM_COUNT_OF_REMOVABLE_BLOCK = 3;
    public const int MINIMUM_COUNT_OF_CHANGE_TO_GEM = 4;

    public Color bombScoreColor = Color.red;

    #region MonoBehaviour Methods

    /// <summary>
    /// Builds every node, then links each to up to eight neighbors; links that would fall off the
    /// board are null.
    /// </summary>
    void Awake() {

        // Set Table Nodes
        nodes = new Node[TABLE_ROW, TABLE_COLUMN];
        for (int row = 0; row < TABLE_ROW; row++) {
            for (int column = 0; column < TABLE_COLUMN; column++) {
                nodes[row, column] = new Node(row, column);
            }
        }

        for (int i = 0; i < TABLE_ROW; i++) {
            for (int j = 0; j < TABLE_COLUMN; j++) {
                Node[] newNeighbors = new Node[8];

                // Index order by (row, column) offset: 0 (-1,-1), 1 (-1,0), 2 (-1,+1), 3 (0,+1), 4
                // (+1,+1), 5 (+1,0), 6 (+1,-1), 7 (0,-1).
                newNeighbors[0] = i - 1 >= 0 && j - 1 >= 0 ? nodes[i - 1, j - 1] : null;
                newNeighbors[1] = i - 1 >= 0 ? nodes[i - 1, j] : null;
                newNeighbors[2] = i - 1 >= 0 && j + 1 < TABLE_COLUMN ? nodes[i - 1, j + 1] : null;
                newNeighbors[3] = j + 1 < TABLE_COLUMN ? nodes[i, j + 1] : null;
                newNeighbors[4] = i + 1 < TABLE_ROW && j + 1 < TABLE_COLUMN ? nodes[i + 1, j + 1] : null;
                newNeighbors[5] = i + 1 < TABLE_ROW ? nodes[i + 1, j] : null;
                newNeighbors[6] = i + 1 < TABLE_ROW && j - 1 >= 0 ? nodes[i + 1, j - 1] : null;
                newNeighbors[7] = j - 1 >= 0 ? nodes[i, j - 1] : null;
                nodes[i, j].SetNeighborNodes(newNeighbors);
            }
        }
    }

    #endregion MonoBehaviour Methods

    #region Public Methods

    /// <summary>
    /// Hands each placed block's object back to the pool.
    /// </summary>
    public void RemoveAllBlocks() {
        for (int row = 0; row < TABLE_ROW; row++) {
            for (int column = 0; column < TABLE_COLUMN; column++) {
                if (nodes[row, column].block != null) {
                    ObjectPoolManager.Instance.Unspawn(nodes[row, column].block.gameObject);
                }
            }
        }
    }

    #endregion Public Methods

    #region Private Methods
    /// <summary>
    /// Shared test of the DoComplete coroutines: true while any placed block is in the MOVE state.
    /// </summary>
    bool IsMovingAnyBlock() {
        foreach (Node node in nodes) {
            if (node.block != null) {
                if (node.block.GetState() == Block.STATE.MOVE) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks a random prefab not matched by any entry of exceptBlocks (by Block.Equals), spawns it,
    /// links block and node to each other, places it above the board and sets it moving down to the
    /// node. A null list allows any prefab.
    /// </summary>
    Block CreateBlock(Node node, float speed, List<Block> exceptBlocks) {

        Block exceptBlock = null;

        // Add exceptBlock
        if (exceptBlocks != null) {

            bool exceptNow = true;

            // Retries random picks until one matches no entry, so exceptBlocks must leave at least
            // one prefab unmatched or the loop never exits.
            while (exceptNow) {

                exceptBlock = blocks[Random.Range(0, blocks.Length)];

                exceptNow = false;

                foreach (Block exceptB in exceptBlocks) {
                    if (exceptBlock.Equals(exceptB)) {
                        exceptNow = true;
                    }
                }
            }

        } else {
            exceptBlock = blocks[Random.Range(0, blocks.Length)];
        }

        // The node holds the pooled instance, not the prefab from blocks.
        GameObject blockObj = ObjectPoolManager.Instance.Spawn(exceptBlock.gameObject);
        Block block = blockObj.GetComponent<Block>();
        block.Node = node;
        block.speed = speed;
        node.block = block;

        Vector3 startPosition = node.Position;
        startPosition.y = TABLE_CREATE_START_POSITION_Y + GRID_ROW * node.row;
        blockObj.transform.position = startPosition;

        block.SetState(Block.STATE.MOVE, node.Position);

        return block;
    }

    public void SetBlocks(Block[] newBlocks) {
        blocks = newBlocks;
    }

    /// <summary>
    /// Returns null for any position off the 8×6 board, so the hint checks can look past the edges
    /// without range checks of their own.
    /// </summary>
    Block GetBlockAt(int row, int column) {
        if (row < 0) {
            return null;
        }

        if (row >= TABLE_ROW) {
            return null;
        }

        if (column < 0) {
            return null;
        }

        if (column >= TABLE_COLUMN) {
            return null;
        }

        return nodes[row, column].block;
    }

    /// <summary>
    /// Spawns a random gem prefab directly at the node, with no fall, gives it blockKind and makes
    /// it the node's block in place of whatever was there.
    /// </summary>
    public Gem CreateGem(Node node, Block.KIND blockKind) {

        Gem gem = gems[Random.Range(0, gems.Length)];

        GameObject gemObj = ObjectPoolManager.Instance.Spawn(gem.gameObject);
        gemObj.transform.position = node.Position;
        Gem newGem = gemObj.GetComponent<Gem>();
        newGem.kind = blockKind;
        newGem.Node = node;
        node.block = newGem;

        return newGem;
    }

    public void SetGems(Gem[] newGems) {
        gems = newGems;
    }

    /// <summary>
    /// Fills every node column by column, row 0 upward, so when a node is filled the two below it
    /// and the two to its left already hold blocks; ExceptBlockAtShuffle uses them to avoid dealing
    /// a ready-made run of three.
    /// </summary>
    public void Shuffle() {
        Debug.Log("Table Shuffle");

        if (nodes.Length <= 0) {
            Debug.LogError("Nodes is Empty");
            return;
        }

        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {
                CreateBlock(nodes[row, column], SPEED_OF_SHUFFLE, ExceptBlockAtShuffle(nodes[row, column]));
            }
        }

        // Started by name, so Unity looks the coroutine up by method name at run time; renaming
        // the method breaks this call without a compile error.
        StartCoroutine("DoCompleteShuffle");
    }

    /// <summary>
    /// Lists blocks that would complete a run of three at node: if the two nodes below are equal,
    /// that block is excluded, and likewise for the two to the left. Example: rows 0 and 1 of a
    /// column hold equal blocks, so row 2 cannot get that kind. Those neighbor nodes must already
    /// hold blocks.
    /// </summary>
    List<Block> ExceptBlockAtShuffle(Node node) {

        List<Block> exceptBlocks = new List<Block>();

        if (node.row >= 2 && nodes[node.row - 1, node.column].block.Equals(nodes[node.row - 2, node.column].block)) {
            exceptBlocks.Add(nodes[node.row - 1, node.column].block);
        }
        if (node.column >= 2 && nodes[node.row, node.column - 1].block.Equals(nodes[node.row, node.column - 2].block)) {
            exceptBlocks.Add(nodes[node.row, node.column - 1].block);
        }

        return exceptBlocks;
    }

    /// <summary>
    /// Yields one frame before the first check, so blocks just set to MOVE are counted, then polls
    /// every frame until none moves.
    /// </summary>
    IEnumerator DoCompleteShuffle() {

        bool running = true;
        while (running) {
            yield return null;
            running = IsMovingAnyBlock();
        }

        Debug.Log("Table DoCompleteShuffle");
        SetTrigger(new TableEventParam(EVENT_TYPE.COMPLETE_SHUFFLE));
    }

    /// <summary>
    /// Swaps the two blocks' nodes and reports COMPLETE_EXCHANGE once all motion has stopped.
    /// </summary>
    public void Exchange(Block a, Block b) {

        Debug.Log("Table Exchange");

        Swap(a, b);

        StartCoroutine(DoCompleteExchange());

    }

    /// <summary>
    /// SwapNode exchanges the blocks' nodes; each block then moves to its new node's position at
    /// exchange speed, and the pair is recorded for ExchangeCancel.
    /// </summary>
    void Swap(Block a, Block b) {
        Debug.Log("Table Swap");

        a.speed = SPEED_OF_EXCHANGE;
        b.speed = SPEED_OF_EXCHANGE;
        a.SwapNode(b);
        a.SetState(Block.STATE.MOVE, a.Node.Position);
        b.SetState(Block.STATE.MOVE, b.Node.Position);

        lastExchangedBlocks.Clear();
        lastExchangedBlocks.Add(a);
        lastExchangedBlocks.Add(b);
    }


    IEnumerator DoCompleteExchange() {

        bool running = true;
        while (running) {
            yield return null;
            running = IsMovingAnyBlock();
        }

        Debug.Log("Table DoCompleteExchange");
        SetTrigger(new TableEventParam(EVENT_TYPE.COMPLETE_EXCHANGE));
    }

    /// <summary>
    /// Undoes the last Swap by swapping the same two blocks again; with fewer than two recorded
    /// blocks the index access throws.
    /// </summary>
    public void ExchangeCancel() {

        Debug.Log("Table ExchangeCancel");

        Swap(lastExchangedBlocks[0], lastExchangedBlocks[1]);

        StartCoroutine("DoCompleteExchangeCancel");
    }

    IEnumerator DoCompleteExchangeCancel() {

        bool running = true;
        while (running) {
            yield return null;
            running = IsMovingAnyBlock();
        }

        Debug.Log("Table DoCompleteExchangeCancel");
        SetTrigger(new TableEventParam(EVENT_TYPE.COMPLETE_EXCHANGE_CANCEL));
    }

    // Create RemoveLine
    public bool CollectionRemoveLines() {

        // Scans each row left to right, then each column row 0 upward, growing a run while blocks
        // match its last entry and closing it at a mismatch and at each row or column end. Runs of
        // 3 or more become RemoveLines. removeLines is emptied only in RemoveBlocks, so a true
        // result also counts lines left from an earlier call.
        removableBlocks.Clear();

        // col check
        for (int row = 0; row < TABLE_ROW; row++) {
            for (int column = 0; column < TABLE_COLUMN; column++) {
                // Check RemovableBlock
                if (RemovableBlock(nodes[row, column].block)) {
                    // Addblock
                    removableBlocks.Add(nodes[row, column].block);
                } else {
                    // Create RemoveLine
                    RemoveLine removeLine = CreateRemoveLine(removableBlocks);
                    if (removeLine != null) {
                        removeLines.Add(removeLine);
                    }
                    // Refresh removableBlocks
                    removableBlocks.Clear();
                    // The mismatching block starts the next run.
                    removableBlocks.Add(nodes[row, column].block);
                }
            }

            // Create RemoveLine
            RemoveLine removeLine2 = CreateRemoveLine(removableBlocks);
            if (removeLine2 != null) {
                removeLines.Add(removeLine2);
            }
            // Refresh removableBlocks
            removableBlocks.Clear();
        }


        removableBlocks.Clear();

        // row check
        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {
                // Check RemovableBlock
                if (RemovableBlock(nodes[row, column].block)) {
                    // Addblock
                    removableBlocks.Add(nodes[row, column].block);
                } else {
                    // Create RemoveLine
                    RemoveLine removeLine = CreateRemoveLine(removableBlocks);
                    if (removeLine != null) {
                        removeLines.Add(removeLine);
                    }
                    // Refresh removableBlocks
                    removableBlocks.Clear();
                    removableBlocks.Add(nodes[row, column].block);
                }
            }
            // Create RemoveLine
            RemoveLine removeLine2 = CreateRemoveLine(removableBlocks);
            // Same closing step per column; a block in both a horizontal and a vertical run is
            // flagged by both lines.
            if (removeLine2 != null) {
                removeLines.Add(removeLine2);
            }
            // Refresh removableBlocks
            removableBlocks.Clear();

        }

        return removeLines.Count > 0;
    }

    /// <summary>
    /// True when the run is empty, so the block starts it, or when block matches the run's last
    /// entry by Block.Equals; a null block ends the run.
    /// </summary>
    bool RemovableBlock(Block block) {

        if (removableBlocks.Count < 1) {
            return true;
        }

        if (block == null) {
            Debug.LogWarning("Table.RemovableBlock block is null");
            return false;
        }

        // Check same block
        if (removableBlocks[removableBlocks.Count - 1].Equals(block)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Example: a run of 5 flags all five as removable and marks the center block to become a gem
    /// of level 5 − 4 = 1; a run of 4 gives level 0. Fewer than 3 returns null and flags nothing.
    /// </summary>
    RemoveLine CreateRemoveLine(List<Block> blocks) {
        // Create RemoveLine
        RemoveLine removeLine = null;
        if (blocks.Count >= MINIMUM_COUNT_OF_REMOVABLE_BLOCK) {
            // remove enable
            removeLine = new RemoveLine();
            foreach (Block block in blocks) {
                block.remove.able = true;
                removeLine.Add(block);
            }
            // change gem
            if (blocks.Count >= MINIMUM_COUNT_OF_CHANGE_TO_GEM) {
                removeLine.GetBlockAtCenter().remove.changeToGem = true;
                removeLine.GetBlockAtCenter().remove.gemLevel = blocks.Count - MINIMUM_COUNT_OF_CHANGE_TO_GEM;
            }
        }

        return removeLine;
    }

    /// <summary>
    /// Queues every gem inside removeLines in RemoveDeck; any gem with levelOfGem above 0 sets the
    /// shared Gem.CLEAR_ALL_FLAG, which RemoveGems then uses to bomb the whole board. Returns
    /// RemoveDeck's list, which keeps earlier entries until RemoveBlocks clears it.
    /// </summary>
    public List<Gem> CollectionGemsInRemoveLine() {

        foreach (RemoveLine removeLine in removeLines) {
            List<Gem> gems = removeLine.GetGems();
            foreach (Gem gem in gems) {
                RemoveDeck.Instance.AddRemoveGem(gem);

                // For combine gem.
                if(gem.levelOfGem > 0) {
                    Gem.CLEAR_ALL_FLAG = true;
                }
            }
        }

        return RemoveDeck.Instance.GetRemoveGem();
    }

    /// <summary>
    /// Resets the shared bomb delay to 0, bombs each queued gem with its current value, and waits
    /// whatever Gem.SUM_DELAY_TIME_BY_BOMB holds afterward before sending COMPLETE_REMOVE_GEMS.
    /// RemoveBlocks reads the same value as its delay.
    /// </summary>
    public void RemoveGems() {

        Gem.SUM_DELAY_TIME_BY_BOMB = 0;

        List<Gem> removeGem = RemoveDeck.Instance.GetRemoveGem();
        foreach(Gem gem in removeGem) {
            gem.Bomb(Gem.SUM_DELAY_TIME_BY_BOMB);
        }

        // Clear all 
        if (Gem.CLEAR_ALL_FLAG) {
            Gem.CLEAR_ALL_FLAG = false;

            for (int column = 0; column < TABLE_COLUMN; column++) {
                for (int row = 0; row < TABLE_ROW; row++) {
                    nodes[row, column].block.Bomb(Gem.SUM_DELAY_TIME_BY_BOMB);
                }
            }
        }

        TableEventParam eventParam = new TableEventParam(EVENT_TYPE.COMPLETE_REMOVE_GEMS, null, 0, Gem.SUM_DELAY_TIME_BY_BOMB);
        StartCoroutine("DoCompleteRemoveGems", eventParam);

    }

    /// <summary>
    /// Waits the delay carried in fValue, then sends the same event type with no delay.
    /// </summary>
    IEnumerator DoCompleteRemoveGems(TableEventParam param) {

        yield return new WaitForSeconds(param.fValue);

        Debug.Log("Table DoCompleteRemoveGems");
        SetTrigger(new TableEventParam(param.eventType, null, 0));
    }


    /// <summary>
    /// Applies the flags set by CollectionRemoveLines and the bomb pass: gems leave only when
    /// bombed; other blocks become a gem, are bombed, or are removed, in that priority. Emptied
    /// nodes are set to null for DownBlocks to refill.
    /// </summary>
    public void RemoveBlocks() {

        sumOfRemoveLines += removeLines.Count;


        // Remove Fruits
        float maxDelayTime = Gem.SUM_DELAY_TIME_BY_BOMB;
        // maxDelayTime is the shared bomb delay left by RemoveGems; every removal waits that long,
        // so blocks vanish after the bombs.
        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {
                Block block = nodes[row, column].block;

                if (block is Gem) {
                    if (block.remove.bomb) {

                        block.SetState(Block.STATE.BOMB, maxDelayTime);
                        nodes[row, column].block = null;

                        // Add Score
                        ScoreManager.Instance.PlayEffect(ScoreManager.Instance.GetPointOfBombGem(gameMgr.Level), block.GetComponent<Collider>().bounds.center, bombScoreColor, 1.0f, block.delayTimeOfEffectScore);

                        // time attack
                        if (Data.Instance.GameMode == Data.Mode.TIME) {
                            // In time mode each bombed gem adds its item's timeAtTimeMode to the
                            // clock.
                            gameMgr.AddTime(((Gem)block).GetGemItem().timeAtTimeMode);
                        }

                        RemoveDeck.Instance.IncreaseRemovedBlockCount(block);

                    }
                } else {

                    // The fruit stays as a child object of the new gem, which CreateGem made the
                    // node's block; clearing block.Node detaches the fruit from the board.
                    if (block.remove.changeToGem) {
                        Gem gem = CreateGem(nodes[row, column], block.kind);
                        gem.AddChildBlock(block.gameObject);
                        gem.SetGemLevel(block.remove.gemLevel);
                        gem.SetState(Block.STATE.ROTATE);
                        block.Node = null;
                    } else if (block.remove.bomb) {
                        block.SetState(Block.STATE.BOMB, maxDelayTime);
                        nodes[row, column].block = null;                        

                        // Add Score
                        ScoreManager.Instance.PlayEffect(ScoreManager.Instance.GetPointOfBombFruit(gameMgr.Level), block.GetComponent<Collider>().bounds.center, bombScoreColor,1.0f, block.delayTimeOfEffectScore);


                        RemoveDeck.Instance.IncreaseRemovedBlockCount(block);


                    } else if (block.remove.able) {

                        block.SetState(Block.STATE.DEAD, maxDelayTime);
                        nodes[row, column].block = null;

                        // Count removed blocks for quest.
                        RemoveDeck.Instance.IncreaseRemovedBlockCount(block);

                    }
                }
            }
        }

        // Empties the lines and the gem queue so the next collection passes start from nothing.
        foreach (RemoveLine removeLine in removeLines) {
            removeLine.Clear();
        }
        removeLines.Clear();

        RemoveDeck.Instance.ClearRemoveGem();

        // The event waits the bomb delay plus 0.55 s; a 1.2 s bomb delay gives 1.75 s.
        float addDelayTime = 0.55f;
        TableEventParam eventParam = new TableEventParam(EVENT_TYPE.COMPLETE_REMOVE_BLOCKS, null, sumOfRemoveLines, maxDelayTime+ addDelayTime);
        StartCoroutine("DoCompleteRemoveBlocks", eventParam);
    }

    IEnumerator DoCompleteRemoveBlocks(TableEventParam param) {

        yield return new WaitForSeconds(param.fValue);

        Debug.Log("Table DoCompleteRemoveBlocks");
        SetTrigger(new TableEventParam(param.eventType, null, param.nValue));
    }

    /// <summary>
    /// Column by column from row 0 upward, each empty node takes the nearest block above it in its
    /// column, and the node it left is refilled later in the same scan. Example: rows 0 to 2 empty,
    /// rows 3 to 7 full: row 0 takes row 3's block, row 4 takes row 7's, and rows 5 to 7 get new
    /// blocks.
    /// </summary>
    public void DownBlocks() {

        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {

                Node node = nodes[row, column];

                // Block Down
                if (node.block == null) {
                    // Only the first block found moves down, because node.block is no longer null
                    // after it.
                    for (int i = row + 1; i < TABLE_ROW; i++) {
                        Node downNode = nodes[i, column];

                        if (node.block == null && downNode.block != null) {
                            downNode.block.Node = node;
                            node.block = downNode.block;
                            node.block.speed = SPEED_OF_DOWN_BLOCKS;
                            node.block.SetState(Block.STATE.MOVE, node.Position);
                            downNode.block = null;
                        }
                    }

                    // 전부 밀었는데도 비어있으면 새로만든다.
                    if (node.block == null) {
                        // The new block avoids forming a run with the two nodes below or the two
                        // to the left.
                        CreateBlock(nodes[row, column], SPEED_OF_DOWN_BLOCKS, ExceptBlockAtShuffle(nodes[row, column]));
                    }
                }
            }
        }

        StartCoroutine("DoCompleteDownBlocks");
    }

    IEnumerator DoCompleteDownBlocks() {

        bool running = true;
        while (running) {
            yield return null;
            running = IsMovingAnyBlock();
        }

        Debug.Log("Table DoCompleteDownBlocks");

        SetTrigger(new TableEventParam(EVENT_TYPE.COMPLETE_DOWN_BLOCKS, null, 0));
    }

    /// <summary>
    /// Gives each block a delay of ((TABLE_ROW − 1) − row + column) × 0.1 s: row 7, column 0 starts
    /// at once and row 0, column 5 after 1.2 s, so the wave runs diagonally across the board.
    /// </summary>
    public void Wave() {
        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {
                Block block = nodes[row, column].block;
                if (block != null) {
                    block.wave.delayTime = ((TABLE_ROW - 1) - row + column) * 0.1f;
                    StartCoroutine("DoWave", block);
                }
            }
        }
    }

    /// <summary>
    /// Checked again after the wait, since Unity's null test is also true for an object destroyed
    /// meanwhile.
    /// </summary>
    IEnumerator DoWave(Block block) {

        if (block != null) {
            yield return new WaitForSeconds(block.wave.delayTime);
        } else {
            yield return null;
        }

        if (block != null) {
            block.WaveOn();
        }
    }

    public void ClearBlocks() {
        StartCoroutine("DoClearBlocks");
    }

    /// <summary>
    /// After 1.5 s, every placed block moves 240 units below its node at clear speed while nodes
    /// keep their block references; completion waits for all motion plus 0.3 s.
    /// </summary>
    IEnumerator DoClearBlocks() {
        yield return new WaitForSeconds(1.5f);
        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {

                Node node = nodes[row, column];
                Block block = nodes[row, column].block;

                if (block != null) {
                    // Position
                    Vector3 pos = node.Position;
                    pos.y = POSITION_Y_OF_CLEAR_BLOCK + GRID_ROW * node.row;
                    // Speed
                    block.speed = SPEED_OF_CLEAR_BLOCKS;
                    block.SetState(Block.STATE.MOVE, pos);
                }
            }
        }

        StartCoroutine("DoCompleteClearBlocks");
    }

    IEnumerator DoCompleteClearBlocks() {

        bool running = true;
        while (running) {
            yield return null;
            running = IsMovingAnyBlock();
        }

        Debug.Log("Table DoCompleteClearBlocks");

        yield return new WaitForSeconds(0.3f);

        SetTrigger(new TableEventParam(EVENT_TYPE.COMPLETE_CLEAR_BLOCKS, null, 0));
    }

    /// <summary>
    /// Fills the shared hintableBlocks field with every block that one move in any direction would
    /// put into a run of three, and returns that same list, so a later call overwrites it.
    /// </summary>
    public List<Block> GetHintableBlocks() {

        hintableBlocks.Clear();

        for (int column = 0; column < TABLE_COLUMN; column++) {
            for (int row = 0; row < TABLE_ROW; row++) {
                Node node = nodes[row, column];

                if (node.block != null) {
                    if (CheckHintableBlock(node.block)) {
                        hintableBlocks.Add(node.block);
                    }
                }
            }
        }

        return hintableBlocks;
    }

    /// <summary>
    /// Tries the four directions in turn and stops at the first that works.
    /// </summary>
    bool CheckHintableBlock(Block block) {
        if (CheckHintableBlock_LeftAtColumn(block)) {
            return true;
        }

        if (CheckHintableBlock_RightAtColumn(block)) {
            return true;
        }

        if (CheckHintableBlock_UnderAtRow(block)) {
            return true;
        }

        if (CheckHintableBlock_AboveAtRow(block)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Asks whether moving block one column left completes a run: first with the two blocks further
    /// left in its row, then in the column it would enter, two nodes each side of its row with
    /// block in the middle. Example: row 3, column 4 checks (3,2) and (3,1), then column 3 rows 1
    /// to 5.
    /// </summary>
    bool CheckHintableBlock_LeftAtColumn(Block block) {

        if (block.Node == null) {
            return false;
        }

        int checkColumnFirst = block.Node.column - 1;
        if (checkColumnFirst < 0) {
            return false;
        }

        List<Block> blocks = new List<Block>();

        blocks.Clear();
        blocks.Add(block);
        blocks.Add(GetBlockAt(block.Node.row, checkColumnFirst - 1));
        blocks.Add(GetBlockAt(block.Node.row, checkColumnFirst - 2));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        blocks.Clear();
        blocks.Add(GetBlockAt(block.Node.row - 2, checkColumnFirst));
        blocks.Add(GetBlockAt(block.Node.row - 1, checkColumnFirst));
        blocks.Add(block);
        blocks.Add(GetBlockAt(block.Node.row + 1, checkColumnFirst));
        blocks.Add(GetBlockAt(block.Node.row + 2, checkColumnFirst));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of the left check, looking one column right.
    /// </summary>
    bool CheckHintableBlock_RightAtColumn(Block block) {

        if (block.Node == null) {
            return false;
        }

        int checkColumnFirst = block.Node.column + 1;
        if (checkColumnFirst >= TABLE_COLUMN) {
            return false;
        }

        List<Block> blocks = new List<Block>();

        blocks.Clear();
        blocks.Add(block);
        blocks.Add(GetBlockAt(block.Node.row, checkColumnFirst + 1));
        blocks.Add(GetBlockAt(block.Node.row, checkColumnFirst + 2));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        blocks.Clear();
        blocks.Add(GetBlockAt(block.Node.row - 2, checkColumnFirst));
        blocks.Add(GetBlockAt(block.Node.row - 1, checkColumnFirst));
        blocks.Add(block);
        blocks.Add(GetBlockAt(block.Node.row + 1, checkColumnFirst));
        blocks.Add(GetBlockAt(block.Node.row + 2, checkColumnFirst));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test for a move to row − 1: first the two blocks further down its column, then the
    /// five-slot window across the row it would enter, with block in the middle.
    /// </summary>
    bool CheckHintableBlock_UnderAtRow(Block block) {

        if (block.Node == null) {
            return false;
        }

        int checkRowFirst = block.Node.row - 1;
        if (checkRowFirst < 0) {
            return false;
        }

        List<Block> blocks = new List<Block>();

        blocks.Clear();
        blocks.Add(block);
        blocks.Add(GetBlockAt(checkRowFirst - 1, block.Node.column));
        blocks.Add(GetBlockAt(checkRowFirst - 2, block.Node.column));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        blocks.Clear();
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column - 2));
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column - 1));
        blocks.Add(block);
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column + 1));
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column + 2));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of the downward check, for a move to row + 1.
    /// </summary>
    bool CheckHintableBlock_AboveAtRow(Block block) {

        if (block.Node == null) {
            return false;
        }

        int checkRowFirst = block.Node.row + 1;
        if (checkRowFirst >= TABLE_ROW) {
            return false;
        }

        List<Block> blocks = new List<Block>();

        blocks.Clear();
        blocks.Add(block);
        blocks.Add(GetBlockAt(checkRowFirst + 1, block.Node.column));
        blocks.Add(GetBlockAt(checkRowFirst + 2, block.Node.column));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        blocks.Clear();
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column - 2));
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column - 1));
        blocks.Add(block);
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column + 1));
        blocks.Add(GetBlockAt(checkRowFirst, block.Node.column + 2));
        if (Equal3Blocks(block, blocks)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts consecutive entries equal to block, resetting at null or a mismatch, and is true once
    /// 3 in a row appear. Example: [A, B, block, A, A] with block equal to A gives counts 1, 0, 1,
    /// 2, 3, so true. Lists shorter than 3 are false.
    /// </summary>
    bool Equal3Blocks(Block block, List<Block> blocks) {

        if (blocks.Count < Table.MINIMUM_COUNT_OF_REMOVABLE_BLOCK) {
            return false;
        }

        int count = 0;
        foreach (Block b in blocks) {
            if (b == null || !block.Equals(b)) {
                count = 0;
            } else {
                count++;
            }
            if (count >= Table.MINIMUM_COUNT_OF_REMOVABLE_BLOCK) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Off-board sides are null; the result is the shared neighborBlocks array.
    /// </summary>
    public Block[] GetNeighborBlocksAtNode(Node node) {

        neighborBlocks[(int)Neighbor.LEFT] = node.column > 0 ? nodes[node.row, (node.column - 1)].block : null;
        neighborBlocks[(int)Neighbor.RIGHT] = node.column < (TABLE_COLUMN - 1) ? nodes[node.row, (node.column + 1)].block : null;
        neighborBlocks[(int)Neighbor.UP] = node.row > 0 ? nodes[(node.row - 1), node.column].block : null;
        neighborBlocks[(int)Neighbor.DOWN] = node.row < (TABLE_ROW - 1) ? nodes[(node.row + 1), node.column].block : null;

        return neighborBlocks;
    }

    public Block GetNeighborBlockAtNode(Node node, Neighbor neighbor) {

        Block[] neighbors = GetNeighborBlocksAtNode(node);

        switch (neighbor) {
            case Neighbor.LEFT:
                return neighbors[(int)Neighbor.LEFT];
            case Neighbor.RIGHT:
                return neighbors[(int)Neighbor.RIGHT];
            case Neighbor.DOWN:
                return neighbors[(int)Neighbor.UP];
            case Neighbor.UP:
                return neighbors[(int)Neighbor.DOWN];
            default:
                return neighbors[(int)Neighbor.LEFT];
        }
    }

    /// <summary>
    /// Swaps three random pairs of unequal blocks; after the third, if GetHintableBlocks finds no
    /// possible move, three more swaps follow, repeating until a move exists. Equal picks,
    /// including one node picked twice, are skipped without counting. Every node must hold a block.
    /// </summary>
    public void ShakeBlocks() {

        int shakeCount = 3; // Swap 3 times.

        while (shakeCount > 0) {

            // Random select 2 blocks.
            int firstRow = Random.Range(0, TABLE_ROW);
            int firstColumn = Random.Range(0, TABLE_COLUMN);

            int secondRow = Random.Range(0, TABLE_ROW);
            int secondColumn = Random.Range(0, TABLE_COLUMN);

            // exchange at first 
            if (!nodes[firstRow, firstColumn].block.Equals(nodes[secondRow, secondColumn].block)) {
                Swap(nodes[firstRow, firstColumn].block, nodes[secondRow, secondColumn].block);
                shakeCount--;

                // Check shake limit
                if (shakeCount < 1) {
                    List<Block> hintableBlocks = GetHintableBlocks();
                    if (hintableBlocks.Count < 1) { // have none removeble blocks.
                        shakeCount = 3; // Again!
                    }
                }
            }
        }

        StartCoroutine("DoCompleteShakeBlocks");
    }

    /// <summary>
    /// Waits for all motion to stop, then 0.5 s more before sending COMPLETE_SHAKE_BLOCKS.
    /// </summary>
    IEnumerator DoCompleteShakeBlocks() {

        bool running = true;
        while (running) {
            yield return null;
            running = IsMovingAnyBlock();
        }

        Debug.Log("Table DoCompleteShakeBlocks");

        yield return new WaitForSeconds(0.5f);

        SetTrigger(new TableEventParam(EVENT_TYPE.COMPLETE_SHAKE_BLOCKS, null, 0));
    }

    #endregion Private Methods
}
