using System;
using TORVEVIK.UnityToolkit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RandomExtensionsTests
{
    [Fact]
    public void MinMaxStaysInRange()
    {
        var random = new Random(3);
        for (int i = 0; i < 200; i++)
        {
            var v = random.MinMax(5, 2);
            Assert.InRange(v, 2, 5);
        }
    }
}
