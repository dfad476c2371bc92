/*
 * Represents one entry of a folder tree as an NSObject, so instances can be passed to AppKit APIs
 * that take Objective-C objects. Each node keeps its children in leaf, which NodeList exposes as
 * that same list, and links upward through Parent, which neither constructor sets.
 */
namespace AppleMail
{
	using System.Collections.Generic;
	using AppKit;
	using Foundation;

	public  class Node:NSObject
	{
	public Node Parent;
	public IList<Node> leaf = new List<Node>();
	public string Name { get; set; }
	public string FullName { get; set; }
	public int itemFlag { get; set; }
	public long Fid { get; set; }
	public long Pid { get; set; }
	public int State { get; set; }
	public int FileIndex { get; set; }
	public string Root { get; set; }
	public string SuperRoot { get; set; }
	public string DisplayName { get; set; }
	public int Flag1 { get; set; }
	public string code { get; set; }
	public int FolderIndex { get; set; }
	public Node()
	{
		
	}
	public IList<Node> NodeList
	{
		get { return leaf; }
		set { leaf = value; }
	}

	/// <summary>
	/// True once at least one child has been added to leaf.
	/// </summary>
	public bool HasChildren
	{
		get { return leaf.Count > 0; }
	}

	public Node(string fldname, string FullAddr, long fldid, long fldpid, int flag, int index, string strRoot,string strSuperRoot,string strDName,int flag1Val,string strCode,int acIndex)
	{
		Name = fldname;
		Fid = fldid;
		Pid = fldpid;
		FullName = FullAddr;
		itemFlag = flag;
		FileIndex = index;
		Root = strRoot;
			SuperRoot = strSuperRoot;
			DisplayName = strDName;
			Flag1 = flag1Val;
			code = strCode;
			FolderIndex = acIndex;
	}

	/// <summary>
	/// Throws if Name is still null, as it is after the parameterless constructor.
	/// </summary>
	public override string ToString()
	{
		return Name.ToString();
	}
}
}
