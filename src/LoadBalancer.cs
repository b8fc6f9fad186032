/*
 * Caps how many locks are granted per time window: TryLock counts grants under one shared lock,
 * and WaitAndLockAsync retries it with a fixed delay until a grant succeeds.
 */
using System;
using System.Threading.Tasks;

namespace Tallenix.Libraries.CSharp.LoadBalancing.Tools
{
    public class LoadBalancer
    {
        private readonly object _locker;
        private TimeSpan _lastTime;
        private int _loadCounter;
        private readonly int _limit;
        private readonly TimeSpan _period;
        private readonly TimeSpan _delay;
        public LoadBalancer(int limit, TimeSpan period, TimeSpan delay)
        {
            _locker = new object();
            _lastTime = TimeSpan.FromMilliseconds(Environment.TickCount64);
            _loadCounter = 0;
            _limit = limit;
            _period = period;
            _delay = delay;
        }
        public async Task WaitAndLockAsync()
        {
            while (!TryLock()) await DelayAsync();
        }
        public bool TryLock()
        {
            lock (_locker)
            {
                var currentTime = TimeSpan.FromMilliseconds(Environment.TickCount64);
                var deadLine = _lastTime + _period;
                // Strictly later, so a call exactly at the deadline still counts in the old
                // window; with limit 2 and period 1000 ms, calls at 0 and 10 succeed and one at 20
                // fails until after 1000.
                if (currentTime > deadLine)
                {
                    _lastTime = currentTime;
                    _loadCounter = 1;
                    return true;
                }
                // With limit zero or below, only this reset branch grants, giving at most one lock
                // per period.
                if (_loadCounter < _limit)
                {
                    _loadCounter++;
                    return true;
                }
                return false;
            }
        }
        public Task DelayAsync()
        {
            return Task.Delay(_delay);
        }
    }
}
