/// <summary>
/// Holds four strings describing one result: its request type, result type, result and an extra
/// value. Only the constructor sets them, and the getters read them back unchanged.
/// </summary>
public class NIAPResult
{
    private string mRequestType;
    private string mResultType;
    private string mResult; 
    private string mExtraValue;

    public NIAPResult(string aRequestType, string aResultType, string aResult, string aExtraValue)
    {
        mRequestType = aRequestType;
        mResultType = aResultType;
        mResult = aResult;
        mExtraValue = aExtraValue;
    }


    public string getResult()
    {
        return mResult;
    }

    public string getExtraValue()
    {
        return mExtraValue;
    }

    public string getRequestType()
    {
        return mRequestType;
    }
    public string getResultType()
    {
        return mResultType;
    }
}
