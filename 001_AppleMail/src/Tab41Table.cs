/*
 * One row of three text columns, each empty by default; the three-argument constructor sets them
 * in order.
 */
namespace AppleMail
{
	public class Tab41Table
	{
		public string FirstColumn { get; set; } = "";

		public string SecondColumn { get; set; } = "";

		public string ThirdColumn { get; set; } = "";

		public Tab41Table()
		{
		}

		public Tab41Table(string FirstColumn,string SecondColumn, string ThirdColumn)
		{
			this.FirstColumn = FirstColumn;
			this.SecondColumn = SecondColumn;
			this.ThirdColumn = ThirdColumn;
		}
	}
}
