/*
 * One line of a Cart. Its OrderItemId is what UpdateCartItemQuantityAsync and DeleteCartItemAsync
 * take to address this line, and the amounts are doubles read from the JSON reply.
 */
namespace EvlaNex.Api.Kiosk
{
	public class CartItem
	{
		public int OrderItemId { get; set; }

		public int EventInstanceId { get; set; }

		public int EventId { get; set; }

		public int EventType { get; set; }

		public string Title { get; set; }

		public string ImageUrl { get; set; }

		public int Quantity { get; set; }

		public double ItemPrice { get; set; }

		public double ServiceFee { get; set; }

		public double SalesTax { get; set; }

		public int MaxQuantityAllowedToAdd { get; set; }

		public int[] OpenTicketId { get; set; }

		public string[] OpenTicketBarCode { get; set; }
	}
}
