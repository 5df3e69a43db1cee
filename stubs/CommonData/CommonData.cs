// Stands in for the maker's shared data library CommonData: the version server's verdict on the client.
namespace CommonData
{
	/// <summary>
	/// The version check's answer (VS_C_RES_LOGIN carries it as a byte). eNone: no answer yet.
	/// </summary>
	public enum eCheckVersion
	{
		eNone,
		eOK,
		eNotExistsGameServer,
		eVersionNotMatch,
		eServerChecking,
		eOverlap,
	}
}
