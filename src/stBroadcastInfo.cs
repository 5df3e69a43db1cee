/// <summary>
/// Describes a broadcast notice: title, body and image, index and type, start and end times split
/// into year, month, day, hour and minute fields, an interval, a link with its button text, and a
/// language. copy() builds a field-by-field duplicate. Since this is a struct, plain assignment
/// copies the same fields, and the strings are shared as references. OnDestroy and Init are empty.
/// </summary>
public struct stBroadcastInfo
{
	public string Title;

	public string Content;

	public string ImageName;

	public int Index;

	public int Type;

	public int StartYear;

	public int StartMonth;

	public int StartDay;

	public int StartHour;

	public int StartMinute;

	public int EndYear;

	public int EndMonth;

	public int EndDay;

	public int EndHour;

	public int EndMinute;

	public int Interval;

	public string Link;

	public string ButtonText;

	public string Language;

	public void OnDestroy()
	{
	}

	public void Init()
	{
	}

	public stBroadcastInfo copy()
	{
		stBroadcastInfo result = default(stBroadcastInfo);
		result.Title = Title;
		result.Content = Content;
		result.ImageName = ImageName;
		result.Index = Index;
		result.Type = Type;
		result.StartYear = StartYear;
		result.StartMonth = StartMonth;
		result.StartDay = StartDay;
		result.StartHour = StartHour;
		result.StartMinute = StartMinute;
		result.EndYear = EndYear;
		result.EndMonth = EndMonth;
		result.EndDay = EndDay;
		result.EndHour = EndHour;
		result.EndMinute = EndMinute;
		result.Interval = Interval;
		result.Link = Link;
		result.ButtonText = ButtonText;
		result.Language = Language;
		return result;
	}
}
