namespace XiphMediaEncoder;

/// <summary>
/// Represents processor features that can be detecting using IsProcessorFeaturesPresent.
/// </summary>
public enum ProcessorFeature : uint
{
    /// <summary>
    /// The target feature is MMX.
    /// </summary>
    MMX = 3,

    /// <summary>
    /// The target feature is SSE.
    /// </summary>
    SSE = 6,

    /// <summary>
    /// The target feature is SSE2.
    /// </summary>
    SSE2 = 10,

    /// <summary>
    /// The target feature is SSE3.
    /// </summary>
    SSE3 = 13,
}
