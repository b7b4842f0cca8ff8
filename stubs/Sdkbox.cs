// Stand-in for the Sdkbox IAP plug-in: there is no store here. The callbacks stand for the ones wired to the
// component in the Unity inspector (the host or a test wires them): the product list can't be had, a purchase fails
// unpaid (it succeeds only when a test has set Prime31.Billing.testPaid), and a restore fails.
using System;
using UnityEngine;

namespace Sdkbox
{
	public class Product
	{
		public string name;
		public string id;
	}

	public class IAP : MonoBehaviour
	{
		public Action<Product> onSuccess;
		public Action<Product, string> onFailure;
		public Action<Product[]> onProductRequestSuccess;
		public Action<string> onProductRequestFailure;
		public Action<bool, string> onRestoreComplete;

		public void getProducts()
		{
			if (onProductRequestFailure != null) onProductRequestFailure("Billing Unavailable");
		}

		public void purchase(string name)
		{
			Product product = new Product { name = name, id = name };
			if (Prime31.Billing.testPaid) { if (onSuccess != null) onSuccess(product); }
			else if (onFailure != null) onFailure(product, "Billing Unavailable");
		}

		public void restore()
		{
			if (onRestoreComplete != null) onRestoreComplete(false, "Billing Unavailable");
		}
	}
}
