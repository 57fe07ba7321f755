/*
 * Lists QC device categories, each with a readable Description, and the attribute routes type
 * conversion of the enum through EnumDescriptionTypeConverter.
 */
using System.ComponentModel;
namespace Spruce.DataLayer
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum QCDeviceType
    {
        [Description("Alpha Track")]
        AlphaTrack,

        [Description("Activated Charcoal")]
        ActivatedCharcoal,

        [Description("Liquid Scintillation")]
        LiquidScintillation,

        [Description("Continuous Radon Monitor")]
        ContinuousRadonMonitor,

        [Description("Electret Ion Chamber")]
        ElectretIonChamber
    }
}
