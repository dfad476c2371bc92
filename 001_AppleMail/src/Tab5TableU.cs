/*
 * One row of six text columns, each empty by default; the six-argument constructor sets them in
 * order. Tab5TableUDelegate shows them under the columns titled Files, Email Counts, Contact
 * Counts, Calendar Counts, Other Counts and Status.
 */
namespace AppleMail
{
	public class Tab5TableU
	{
		public string FirstColumn { get; set; } = "";

		public string SecondColumn { get; set; } = "";

		public string ThirdColumn { get; set; } = "";

		public string ForthColumn { get; set; } = "";

		public string FifthColumn { get; set; } = "";

		public string SixthColumn { get; set; } = "";

		public Tab5TableU()
		{
		}

		public Tab5TableU(string FirstColumn,string SecondColumn, string ThirdColumn, string ForthColumn, string FifthColumn, string SixthColumn)
		{
			this.FirstColumn = FirstColumn;
			this.SecondColumn = SecondColumn;
			this.ThirdColumn = ThirdColumn;
			this.ForthColumn = ForthColumn;
			this.FifthColumn = FifthColumn;
			this.SixthColumn = SixthColumn;
		}
	}
}
