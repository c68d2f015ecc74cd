/*
 * Holds a stage's tile obstacle grid and finds grid paths with an A*-style search over pooled
 * nodes. loadObstacleFile fills m_map from a binary resource. findPath resets the pool and both
 * lists, then repeatedly moves the lowest-f open node to the closed list and expands its
 * neighbours through makeChild and makeChildSub. It stops at the goal, when the open list empties,
 * or after LIMIT_LOOP expansions. Following prev from the returned node leads back to the start.
 * The pool is shared, so each findPath call can re-initialize nodes returned by the previous call.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// g counts steps from the start and h is the squared distance to the goal; f is their sum. next
/// links the node into the open or closed list, prev points back toward the start, and direct
/// records up to FACTOR neighbours.
/// </summary>
public class iNode
{
	public int	f,h,g;
	public int	x,y;
	public iNode prev;
	public iNode[] direct;
	public iNode next;
	
	public iNode(){
		direct = new iNode[GStage.FACTOR];
	}
	
	public void init(){
		f = h = g = 0;
		x = y = 0;
		prev = next = null;
		
		for (int i=0;i < GStage.FACTOR; i++)
			direct[i] = null;
	}
};

/// <summary>
/// A fixed pool of MAX_NODE preallocated nodes, handed out from the top. pop re-initializes each
/// node it returns, and returns null once top reaches bottom (-1).
/// </summary>
internal class iNodeStack
{
	public iNode[] list;
	public int	top;
	public int	bottom;
	
	public iNodeStack()
	{
		top = bottom = -1;
		list = new iNode[GStage.MAX_NODE];
		for (int j=0;j < GStage.MAX_NODE;j++)
			this.push(new iNode());
	}
	
	~iNodeStack()
	{
		for (int j=0;j < GStage.MAX_NODE;j++)
			list[j] = null;
	}
	
	public void push(iNode node)
	{
		top++;
		if (top >= GStage.MAX_NODE)
		{
			return;
		}
		
		list[top] = node;
	}
	
	public iNode pop()
	{
		iNode node = null;
		if (top == bottom) {
			return null;
		}
		
		node = list[top];
		node.init();
		top--;
		
		return node;
	}
	
	public bool empty(){
		return (top == bottom) ? true : false;
	}
};

public class GStage : MonoBehaviour 
{
	/// <summary>
	/// MAX_NODE caps pooled nodes per search, LIMIT_LOOP caps expansions per findPath, and FACTOR
	/// is the neighbour count of a tile.
	/// </summary>
	public const int	MAX_NODE = 2000;	
	public const int	LIMIT_LOOP = 1000;
	public const int	FACTOR = 8;

	private int[,]	m_map;
	private int	m_tileWidth;
	private int	m_mapWidth;
	private int	m_mapHeight;
	private int m_tileNumW;
	private int m_tileNumH;
	
	private iNode	m_OpenNode;
	private iNode	m_ClosedNode;
	private iNodeStack	m_nodeStack;

	private static GStage m_instance = null;
	public static GStage Instance{
		get{
			return m_instance;
		}
	}

	void Awake() 
	{
		m_instance = this;
		m_nodeStack = new iNodeStack();
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	void OnDestroy()
	{
		m_map = null;
		m_nodeStack = null;
	}

	public int GetTileWidth(){
		return m_tileWidth;
	}
	
	public int GetMapWidth(){
		return m_mapWidth;
	}
	
	public int GetMapHeight(){
		return m_mapHeight;
	}

	public int GetMapValue(int x, int y){
		// y is made absolute, as in findPath, so negative y values map to row indices.
		return m_map[x, Mathf.Abs(y)];
	}

	public bool loadObstacleFile()
	{	
		TextAsset Resource = (TextAsset)Resources.Load("Data/001");

		Stream ms = new MemoryStream(Resource.bytes);
		BinaryReader br = new BinaryReader(ms);

       	// The first 50 bytes are skipped. The size fields are read, then width, height and tile
       	// width are replaced by fixed values; only the tile counts size the grid.
       	br.ReadBytes(50);
       	m_mapWidth	= br.ReadInt32();
		m_mapHeight	= br.ReadInt32();
		m_tileNumW	= br.ReadInt32();
		m_tileNumH	= br.ReadInt32();
		m_tileWidth	= br.ReadInt32();
		
		m_mapWidth = 2048;
		m_mapHeight = 1536;
		m_tileWidth = 40;
		m_map	= new int[m_tileNumW, m_tileNumH];
		
		// Cells are read column by column: every row of column 0, then every row of column 1, and
		// so on.
		for (int w=0;w < m_tileNumW ; w++)
		{
			for (int h=0;h < m_tileNumH; h++){
				m_map[w, h] = br.ReadInt32();
			}
		}
		
		br.Close();
		ms.Close();

		Resource = null;
		return true;
	}
	
	public void resetPath()
	{
		m_OpenNode = null;
		m_ClosedNode = null;
		// Makes every pooled node available again without reallocating.
		m_nodeStack.top = MAX_NODE - 1;
	}
	
	int isMove(int x, int y)
	{	
		// A cell is blocked if it lies outside the grid or holds 1.
		if (x < 0 || x >= m_tileNumW || y < 0 || y >= m_tileNumH || m_map[x, y] == 1)
			return 0;

		return 1;
	}
	
	iNode isOpen(int x, int y)
	{
		iNode node;
		for (node = m_OpenNode; node != null; node = node.next) {
			if (node.x == x && node.y == y) {
				return node;
			}
		}
		
		return null;
	}
	
	iNode isClosed(int x, int y)
	{
		iNode node;
		for (node = m_ClosedNode; node != null; node = node.next) {
			if (node.x == x && node.y == y) {
				return node;
			}
		}
		
		return null;
	}
	
	void insertNode(iNode src)
	{
		iNode prev = null;
		iNode node = null;
		
		if (m_OpenNode == null) {
			m_OpenNode = src;
			return;
		}
		
		node = m_OpenNode;
		// The open list is kept sorted by ascending f. A new node goes after existing nodes of
		// equal f, so the earliest of a tie is expanded first.
		while (node != null && node.f <= src.f) {
			prev = node;
			node = node.next;
		}
		
		if (prev != null) 
		{
			src.next = node;
			prev.next = src;
		}else {
			src.next = node;
			m_OpenNode = src;
		}
	}
	
	// Takes src out of the list that starts at head and returns the list's new head.
	iNode removeNode(iNode head, iNode src)
	{
		iNode node = head;
		if (node == src) {
			head = src.next;
		}else {
			while (node.next != src)
				node = node.next;
			node.next = src.next;
		}
		
		src.next = null;
		return head;
	}
	
	void makeChildSub(iNode node, int x, int y, int tx, int ty)
	{
		iNode check;
		int	i;
		int	g;
		iNode	child;
		
		g = node.g + 1;
		child = null;
		
		if ((check = isOpen(x, y)) != null) {
			for (i=0;i < FACTOR; i++)
			{
				if (node.direct[i] == null) { 
					node.direct[i] = check;
					break;
				}
			}
			
			// A cheaper route to an open node re-parents it, updates g and f, and re-sorts it.
			if (g < check.g) {
				check.prev = node;
				check.g = g;
				check.f = check.h + check.g;
				m_OpenNode = removeNode(m_OpenNode, check);
				insertNode(check);
			}

		}else if ((check = isClosed(x, y)) != null) {
			for (i=0;i < FACTOR; i++)
			{
				if (node.direct[i] == null) { 
					node.direct[i] = check;
					break;
				}
			}

			// A closed node reached more cheaply is moved back into the open list so its
			// neighbours are reconsidered.
			if (g < check.g) {
				check.prev = node;
				check.g = g;
				check.f = check.h + check.g;
				m_ClosedNode = removeNode(m_ClosedNode, check);
				insertNode(check);
			}

		}else {
			child = m_nodeStack.pop();
			// When the pool is exhausted, this neighbour is silently skipped.
			if (child == null){
				return;
			}
			
			child.prev = node;
			child.g = g;
			// The heuristic is squared distance, while g grows by 1 per step, diagonals included.
			// A cell 3 columns and 4 rows from the goal gets h = 25.
			child.h = (x - tx) * ( x - tx ) + ( y - ty ) * ( y - ty );
			child.f = child.h + child.g;			
			child.x = x;
			child.y = y;
			insertNode(child);

			for (i=0;i < FACTOR; i++)
			{
				if (node.direct[i] == null) { 
					node.direct[i] = child;
					break;
				}
			}
		}
	}

	public iNode findPath(int sx, int sy, int tx, int ty)
	{
		sy = Mathf.Abs(sy);
		ty = Mathf.Abs(ty);

		resetPath();
		
		iNode	newnode;
		iNode	target = null;
		int	n = 0;

		newnode = m_nodeStack.pop();
		newnode.g = 0;
		newnode.h =(tx - sx)*(tx - sx)+(ty - sy)*(ty - sy);
		newnode.f = newnode.h;
		newnode.x = sx;
		newnode.y = sy;
		m_OpenNode = newnode;
		
		while(n < LIMIT_LOOP)
		{				
			if (m_OpenNode == null)
				return target;

			// Takes the lowest-f node off the open list and pushes it onto the closed list.
			target = m_OpenNode;
			m_OpenNode = target.next;
			target.next = m_ClosedNode;
			m_ClosedNode = target;
			
			if (target == null){
				return null;
			} else if (target.x == tx && target.y == ty)
			{
				return target;
			}

			// A start with no walkable neighbour returns null. Later, an empty open list or the
			// loop limit returns the last expanded node, which may not be the goal.
			if (makeChild(target, tx, ty) == 0 && n == 0)
			{
				return null;
			}
			
			n++;
		}
		
		return target;
	}
	
	int makeChild(iNode node, int tx, int ty)
	{
		int x, y;
		int	chk = 0;
		int[] direct = new int[FACTOR];
		
		x = node.x;
		y = node.y;
	
		direct[0] = isMove(x, 	 y + 1);
		direct[1] = isMove(x - 1, y + 1);
		direct[2] = isMove(x - 1, y);
		direct[3] = isMove(x - 1, y - 1);
		direct[4] = isMove(x, 	 y - 1);
		direct[5] = isMove(x + 1, y - 1);
		direct[6] = isMove(x + 1, y);
		direct[7] = isMove(x + 1, y + 1);
		
		// Orthogonal neighbours come first. A diagonal is added only when it and both orthogonal
		// tiles beside it are free, so (x+1, y+1) needs (x+1, y) and (x, y+1) open and no blocked
		// corner is cut.
		if (direct[2] == 1) {
			makeChildSub(node, x - 1, y, tx, ty);
			chk = 1;
		}
		if (direct[6] == 1) {
			makeChildSub(node, x + 1, y, tx, ty);
			chk = 1;
		}
		if (direct[4] == 1) {
			makeChildSub(node, x, y - 1, tx, ty);
			chk = 1;
		}
		if (direct[0] == 1) {
			makeChildSub(node, x, y + 1, tx, ty);
			chk = 1;
		}
		if (direct[7] == 1 && direct[6] == 1 && direct[0] == 1) {
			makeChildSub(node, x + 1, y + 1, tx, ty); 
			chk = 1;
		}
		if (direct[3] == 1 && direct[2] == 1 && direct[4] == 1) {
			makeChildSub(node, x - 1, y - 1, tx, ty);
			chk = 1;
		}
		if (direct[5] == 1 && direct[4] == 1 && direct[6] == 1) {
			makeChildSub(node, x + 1, y - 1, tx, ty);
			chk = 1;
		}
		if (direct[1] == 1 && direct[0] == 1 && direct[2] == 1) {
			makeChildSub(node, x - 1, y + 1, tx, ty);	
			chk = 1;
		}
		
		return chk;
	}
}
