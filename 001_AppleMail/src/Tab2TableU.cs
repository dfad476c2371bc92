/*
 * One table row holding a single title, empty by default.
 */
namespace AppleMail
{
	public class Tab2TableU
	{
		public string Title { get; set; } = "";

		public Tab2TableU()
		{
		}

		public Tab2TableU(string title)
		{
			Title = title;
		}
	}
}
