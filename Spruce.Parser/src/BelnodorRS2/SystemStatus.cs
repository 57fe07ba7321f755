/*
 * A 32-bit status word from the device with one flag per bit, so values combine with bitwise OR
 * and are tested with HasFlag or masks. No member is zero, so an all-clear word prints as a
 * number.
 */
using System;

namespace Spruce.Parser.BelnodorRS2
{
    [Flags]
    public enum SystemStatus : uint
    {
        BatteryLow = 0b000001,
        BatteryCharging = 0b000010,
        BatteryCharged = 0b000100,
        AcPowerConnected = 0b001000,
        SystemReady = 0b010000,
        /// <summary>
        /// The literal has an extra leading zero but is still bit 5, value 32.
        /// </summary>
        DeviceFault = 0b0100000,

        MemoryLow = 0b01000000,
        ChamberBoardStatus = 0b10000000,
        ReadyForTesting = 0b100000000,
        RunningTest = 0b1000000000,
        TamperEvent = 0b10000000000,
        ConnectedWireless = 0b100000000000,

        TemperatureStatus = 0b1000000000000,
        PressureStatus = 0b10000000000000,
        HumidityStatus = 0b100000000000000,
        SpiBisStatus = 0b1000000000000000,
        HighVoltageStatus = 0b10000000000000000,
        BoardRevDetected = 0b100000000000000000,
        ModelNumberDetected = 0b1000000000000000000,

        BatteryHigh = 0b10000000000000000000,
        BatteryMedHigh = 0b100000000000000000000,
        BatteryMed = 0b1000000000000000000000,
        /// <summary>
        /// Bits 22 through 28 carry the states the program reads, one name each: the serializer of
        /// the status answer needs one name for each value. S30 through S32 name bits 29 through 31
        /// by position, so SN is bit N−1. S32 is the top bit, which fits only because the enum's
        /// underlying type is uint.
        /// </summary>
        SdCardNotFormated = 0b10000000000000000000000,
        SdCardSaveError = 0b100000000000000000000000,
        QcPassed = 0b1000000000000000000000000,
        EEPROMCheckFailed = 0b10000000000000000000000000,
        BatteryRestart = 0b100000000000000000000000000,
        ExternalPowerRemoveduring = 0b1000000000000000000000000000,
        PowerOffByuser = 0b10000000000000000000000000000,
        S30 = 0b100000000000000000000000000000,
        S31 = 0b1000000000000000000000000000000,
        S32 = 0b10000000000000000000000000000000,
    }
}
