/*
 * Shopping cart returned by the kiosk cart calls; its OrderIdentifier is what later cart, checkout
 * and delivery calls take.
 */
using System.Collections.Generic;

namespace EvlaNex.Api.Kiosk
{
	public class Cart
	{
		public string OrderIdentifier { get; set; }

		public string OrderNumber { get; set; }

		public double SubTotal { get; set; }

		public double TaxTotal { get; set; }

		public double ServiceFee { get; set; }

		public double GrandTotal { get; set; }

		public List<CartItem> Items { get; set; }
	}
}
