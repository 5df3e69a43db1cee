/// <summary>
/// The kinds of system message lines. CSystemMessageControl walks them as the numbers 0 to 3.
/// </summary>
public enum E_SYS_MESSAGE
{
	dropitem = 0,
	notification,
	questitem,
	getItem
}
