/*
 * Relays wave start and end notifications. Callers pass a SpawnWavesManager to the Invoke methods,
 * which raise WaveStarted or WaveEnded with it, and do nothing when no handler is attached.
 */
using System;

namespace ZalveLor
{
    public class WavesListeningManager : BaseBehaviour
    {
        public class WaveEventArgs : EventArgs
        {
            public SpawnWavesManager wave;
        }

        public event EventHandler<WaveEventArgs> WaveStarted;
        public event EventHandler<WaveEventArgs> WaveEnded;

        public void InvokeWaveStartedEvent(SpawnWavesManager wave)
        {
            if (WaveStarted != null)
            {
                WaveStarted(this, new WaveEventArgs { wave = wave });
            }
        }

        public void InvokeWaveEndedEvent(SpawnWavesManager wave)
        {
            if (WaveEnded != null)
            {
                WaveEnded(this, new WaveEventArgs { wave = wave });
            }
        }
    }
}
