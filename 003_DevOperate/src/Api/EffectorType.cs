namespace DevOperate
{
    /// <summary>A processing stage of a device's signal chain, as the pages name it (DevSettings).</summary>
    public enum EffectorType
    {
        GuiNodeInput,
        GuiNodeOutput,
        GuiNodeMixing,
        GuiNodeTuningReal,
        GuiNodeDynamicProcessorDrc,
        GuiNodeDynamicProcessorNoiseGate
    }
}
