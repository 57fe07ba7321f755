/*
 * The two kinds of test a TestDetails can hold: device or QC.
 */
namespace Spruce.BusinessLayer
{
    public enum TestType
    {
        DeviceTest,
        QC
    }
}
