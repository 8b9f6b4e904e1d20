// Stand-in for the Batch SDK's Offer, CodeErrorInfo and Feature, which the Batch delegates name.
namespace Batch
{
    public class Offer
    {
    }

    public class CodeErrorInfo
    {
    }

    public class Feature
    {
    }
}
