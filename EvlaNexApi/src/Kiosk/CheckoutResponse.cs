/*
 * Checkout reply: the status fields plus the resulting shopping cart.
 */
namespace EvlaNex.Api.Kiosk
{
	public class CheckoutResponse : ApiResponse
	{
		public Cart ShoppingCart { get; set; }
	}
}
