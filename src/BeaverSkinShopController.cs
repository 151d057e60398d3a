using UnityEngine;
using Evolution.IAP;

public class BeaverSkinShopController : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		// Requests product data on start; RequestProductData repeats the request on demand.
		IAPManager.Instance.requestAllProductData();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void RequestProductData()
	{
		IAPManager.Instance.requestAllProductData();
	}
}
