/*
 * Prints three TryLock results against a limit of two per one-second window, then times one
 * awaited admission.
 */
#:project ../src/LoadBalancer.csproj
using Tallenix.Libraries.CSharp.LoadBalancing.Tools;

var balancer = new LoadBalancer(2, TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(100));
for (var i = 1; i <= 3; i++) Console.WriteLine($"TryLock {i}: {balancer.TryLock()}");
var watch = System.Diagnostics.Stopwatch.StartNew();
// Both slots of the current window are spent, so this waits.
await balancer.WaitAndLockAsync();
Console.WriteLine($"WaitAndLockAsync admitted after {watch.ElapsedMilliseconds} ms");
