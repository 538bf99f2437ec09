/*
 * Starts a purchase with Billing under a product id and reports the answer to the store menu.
 * Themes report success with their theme index; removeads reports the auto checkpoint result.
 */
using UnityEngine;

public class IAP : MonoBehaviour {
	[SerializeField]
	private GameStoreMenu gameStoreMenu;

	public void removeads(){
		Billing.Purchase("removeads", paid => {
			if(paid){
				gameStoreMenu.BuyAutoCheckPointSucceed();
			}else{
				gameStoreMenu.BuyAutoCheckPointFailed();
			}
		});
	}

	/// <summary>
	/// Indices start at 2, matching the store's themeIndex: Sunflower is entry 1, so its index is 1
	/// + 1.
	/// </summary>
	public void sunflower(){ BuyTheme("sunflower", 2); }
	public void lotus(){ BuyTheme("lotus", 3); }
	public void glacier(){ BuyTheme("glacier", 4); }
	public void deepblue(){ BuyTheme("deepblue", 5); }
	public void sahara(){ BuyTheme("sahara", 6); }
	public void himalaya(){ BuyTheme("himalaya", 7); }
	public void tenshukaku(){ BuyTheme("tenshukaku", 8); }
	public void minicraft(){ BuyTheme("minicraft", 9); }
	public void oil(){ BuyTheme("oil", 10); }
	public void farmyard(){ BuyTheme("farmyard", 11); }

	private void BuyTheme(string productId, int themeIndex){
		Billing.Purchase(productId, paid => {
			if(paid){
				gameStoreMenu.BuyThemeSucceed(themeIndex);
			}else{
				gameStoreMenu.BuyThemeFailed();
			}
		});
	}
}
