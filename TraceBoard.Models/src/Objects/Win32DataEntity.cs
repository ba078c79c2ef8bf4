namespace TraceBoard.Models.Objects
{
    /// <summary>
    /// WMI Win32_Processor 中用到的属性（属性名与 WMI 属性名相同）
    /// </summary>
    public class Win32_Processor_Data_Entity
    {
        public string Name { get; set; }

        public string ProcessorId { get; set; }
    }

    /// <summary>
    /// WMI Win32_BIOS 中用到的属性
    /// </summary>
    public class Win32_BIOS_Data_Entity
    {
        public string Manufacturer { get; set; }
    }

    /// <summary>
    /// WMI Win32_ComputerSystem 中用到的属性
    /// </summary>
    public class Win32_ComputerSystem_Data_Entity
    {
        public ulong TotalPhysicalMemory { get; set; }

        public string SystemType { get; set; }
    }
}
