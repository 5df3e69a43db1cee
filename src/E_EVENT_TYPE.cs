/// <summary>
/// The kind of a running event, as the event list reply sends it.
/// </summary>
public enum E_EVENT_TYPE
{
	gold_buy = 0,
	life_buy,
	cash_buy
}
