/*
 * These xUnit tests run one fixed six-peak list through the charge-state wrapper and check
 * assigned charges, cluster numbers, deisotoping and parameter validation. Wrapper builds an
 * instance with exactly one model flag set. Charges runs the four-argument form with fresh id and
 * charge arrays and asserts that it reports all six peaks.
 */
using System;
using Agilent.MassSpectrometry;
using Xunit;

public class ChargeStateAssignmentWrapperTests
{
    // A 2+ cluster, a 1+ cluster and a lone peak.
    static readonly double[] Mz = { 500, 500.50168, 501.00336, 600, 601.00336, 700 }, Ht = { 100, 65, 21, 100, 39, 50 };
    /// <summary>
    /// Expected charge per peak; Only2 is the result when 1+ is not allowed, and unassigned peaks
    /// read 0.
    /// </summary>
    static readonly int[] Mixed = { 2, 2, 2, 1, 1, 0 }, Only2 = { 2, 2, 2, 0, 0, 0 };

    static ChargeStateAssignmentWrapper Wrapper(bool averagine, bool organic, bool deisotope = false)
    {
        var wrapper = new ChargeStateAssignmentWrapper();
        // The third model flag is set only when the other two are clear, since zero or two models
        // throw.
        wrapper.SetParameters(averagine, organic, !averagine && !organic, 1, 2, deisotope, 0.0025, 0.000007);
        return wrapper;
    }

    static int[] Charges(ChargeStateAssignmentWrapper wrapper, double[] ht)
    {
        var cs = new int[6];
        Assert.Equal(6, wrapper.AssignChargeStates(new int[6], Mz, ht, cs));
        return cs;
    }

    [Fact]
    public void FourArgumentFormAssignsCharges()
    {
        using var wrapper = Wrapper(false, true);
        Assert.Equal(Mixed, Charges(wrapper, Ht));
    }

    [Fact]
    public void FiveArgumentFormNumbersClustersAndDeisotopes()
    {
        int[] id = { 1, 2, 3, 4, 5, 6 }, cs = new int[6], cl = new int[6];
        // These are copies because deisotoping rewrites the arrays it is given.
        double[] mz = [.. Mz], ht = [.. Ht];
        Wrapper(false, true).AssignChargeStates(id, mz, ht, cs, cl);
        Assert.Equal(new[] { 1, 1, 1, 2, 2, 0 }, cl);
        // Deisotoping returns the surviving count and moves each cluster's first peak, then the
        // lone peak, to the front.
        Assert.Equal(3, Wrapper(false, true, true).AssignChargeStates(id, mz, ht, cs, cl));
        Assert.Equal(new[] { 1, 4, 6 }, id[..3]);
        Assert.Equal(new[] { 500.0, 600, 700 }, mz[..3]);
        Assert.Equal(new[] { 2, 1, 0 }, cs[..3]);
        Assert.Equal(new[] { 1, 2, 0 }, cl[..3]);
    }

    [Fact]
    public void ConfiguringKeepsOneModelAndMinZ()
    {
        var wrapper = new ChargeStateAssignmentWrapper();
        Assert.Equal(new int[6], Charges(wrapper, Ht));
        // A minimum charge of 2 drops the 1+ cluster, and both rejected calls below leave this
        // setting in force.
        wrapper.SetParameters(false, true, false, 2, 2, false, 0.0025, 0.000007);
        Assert.Throws<ArgumentException>(() => wrapper.SetParameters(false, false, false, 1, 2, false, 1, 0));
        Assert.Throws<ArgumentException>(() => wrapper.SetParameters(true, true, false, 1, 2, false, 1, 0));
        Assert.Equal(Only2, Charges(wrapper, Ht));
        wrapper.SetParameters(false, 2, false, 0.0025, 0.000007);
        Assert.Equal(Only2, Charges(wrapper, Ht));
    }

    [Fact]
    public void OnlyUnbiasedGroupsHeightsOffThePattern()
    {
        // Only the model with averagine and organic both off still charges the 1+ cluster once its
        // second height drops from 39 to 5.
        double[] off = { 100, 65, 21, 100, 5, 50 };
        Assert.Equal(Mixed, Charges(Wrapper(false, false), off));
        Assert.Equal(Only2, Charges(Wrapper(true, false), off));
        Assert.Equal(Only2, Charges(Wrapper(false, true), off));
    }
}
