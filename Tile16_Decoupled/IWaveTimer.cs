/*
 * Gets and sets a wave interval in milliseconds; NullWaveTimer reports 0 and ignores changes.
 */
namespace Tile16_Decoupled
{
    public interface IWaveTimer
    {
        int GetTimerInterval();
        void SetTimerInterval(int milliseconds);
    }
}
