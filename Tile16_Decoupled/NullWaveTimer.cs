/*
 * Timer stub that always reports an interval of 0 and ignores every SetTimerInterval call.
 */
namespace Tile16_Decoupled
{
    public class NullWaveTimer : IWaveTimer
    {
        public int GetTimerInterval()
        {
            return 0;
        }

        public void SetTimerInterval(int milliseconds)
        {
            //do nothing
        }
    }
}
