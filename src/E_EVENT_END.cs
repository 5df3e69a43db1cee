/// <summary>
/// How a running event ends, as the event list reply sends it. No code names a value.
/// </summary>
public enum E_EVENT_END
{
}
