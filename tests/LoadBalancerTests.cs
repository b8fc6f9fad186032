/*
 * Checks the limiter against real time with xUnit: the count limit per window, a new window
 * opening at the first call after expiry rather than on a fixed grid, and an awaited admission
 * that waits for the next window and counts in it.
 */
using System.Diagnostics;
using Tallenix.Libraries.CSharp.LoadBalancing.Tools;
using Xunit;

public class LoadBalancerTests
{
    [Fact]
    public void TryLockAdmitsLimitThenRefuses()
    {
        var balancer = new LoadBalancer(3, TimeSpan.FromMinutes(1), TimeSpan.Zero);
        Assert.True(balancer.TryLock() && balancer.TryLock() && balancer.TryLock());
        Assert.False(balancer.TryLock());
    }

    [Fact]
    public void NewWindowStartsAtFirstCallAfterExpiryAndCountsIt()
    {
        var balancer = new LoadBalancer(2, TimeSpan.FromSeconds(2), TimeSpan.Zero);
        Thread.Sleep(3000); // on a grid from construction the next window would run from 2 s to 4 s
        Assert.True(balancer.TryLock() && balancer.TryLock());
        Assert.False(balancer.TryLock());
        Thread.Sleep(1500); // past 4 s, still within the window begun at 3 s
        Assert.False(balancer.TryLock());
    }

    [Fact]
    public async Task WaitAndLockAsyncWaitsForNextWindowAndCountsItsCall()
    {
        var balancer = new LoadBalancer(1, TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(50));
        // The first call fits in the empty window, so its task is already complete.
        Assert.True(balancer.WaitAndLockAsync().IsCompleted);
        var watch = Stopwatch.StartNew();
        await balancer.WaitAndLockAsync();
        Assert.True(watch.ElapsedMilliseconds >= 800);
        // The awaited call took the new window's only slot.
        Assert.False(balancer.TryLock());
    }
}
