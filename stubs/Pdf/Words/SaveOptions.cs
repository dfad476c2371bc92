// Stand-in for Aspose.Words' save options and save result: the stand-in Document saves PDF only, with no options.
namespace Aspose.Words.Saving
{
    public class SaveOptions
    {
        public static SaveOptions CreateSaveOptions(SaveFormat saveFormat)
        {
            return new SaveOptions();
        }
    }

    public class SaveOutputParameters
    {
    }
}
