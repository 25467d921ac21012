namespace DevOperate
{
    // The device files (factory file, presets, archives) that AppCommon builds, saves and loads.
    // Their fields and file format come with the persistence work (issue 10); AppCommon only names them.

    /// <summary>A device's factory file.</summary>
    public class DevFactory
    {
    }

    /// <summary>One channel's preset in a device file.</summary>
    public class DevPreset
    {
    }

    /// <summary>The presets of the whole system (PC file).</summary>
    public class SysPreset
    {
    }

    /// <summary>A device's parameters as saved to file.</summary>
    public class DevArchive
    {
    }

    /// <summary>An amplifier's parameters as saved to file.</summary>
    public class DevAMPPara
    {
    }

    /// <summary>A FIR EQ preset file.</summary>
    public class FirEQArchive
    {
    }
}
