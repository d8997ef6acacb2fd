/*
 * Defines settings for the file path and for the engine's maximum and minimum raw content size
 * thresholds.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal interface ITksxSettings
    {
        string TksxPath { get; }
    }

    internal interface ITksxEngineSettings
    {
        long MaxRawContentSizeThreshold { get; }

        long MinRawContentSizeThreshold { get; }
    }
}
