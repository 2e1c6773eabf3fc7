/*
 * Runs charge-state assignment on six peaks held in parallel id, m/z and height arrays, then
 * prints each peak's charge and cluster number.
 */
#:project ../src/ChargeStateAssignmentWrapper.csproj
using Agilent.MassSpectrometry;

int[] id = { 1, 2, 3, 4, 5, 6 }, cs = new int[6], cl = new int[6];
double[] mz = { 500, 500.50168, 501.00336, 600, 601.00336, 700 };
double[] ht = { 100, 65, 21, 100, 39, 50 };
using (var wrapper = new ChargeStateAssignmentWrapper())
{
    wrapper.SetParameters(false, true, false, 1, 2, false, 0.0025, 0.000007);
    wrapper.AssignChargeStates(id, mz, ht, cs, cl);
    for (int i = 0; i < id.Length; ++i)
    {
        Console.WriteLine($"{id[i]} {mz[i]} {cs[i]} {cl[i]}");
    }
}
