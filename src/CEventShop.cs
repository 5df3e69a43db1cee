/// <summary>
/// 이벤트 상점 정보
/// </summary>
public class CEventShop
{
	public int bIndex;			//이벤트 종류 구분
	public System.Collections.Generic.List<CItemInfo> lstItem;				//상품 리스트
	/// <summary>
	/// Set from the event value in the game settings.
	/// </summary>
	public int eventFlag;          // event 값에서 확인된 게임 설정상 이벤트 시작 여부
	public CEventShop()
	{
	}

	public int iShopTime;		// ShopTime column
}
