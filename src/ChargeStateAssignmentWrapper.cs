/*
 * Assigns charge states to a peak list by chaining peaks into isotope clusters, and can deisotope
 * the list in place. Either SetParameters overload stores the model choice, charge range,
 * deisotoping flag and tolerance terms in fields that AssignChargeStates reads. With the
 * constructor's defaults (minZ 1, maxZ 0) no charge is tried, so every peak stays unassigned until
 * maxZ is raised. Disposal only suppresses finalization.
 */
using System;

namespace Agilent.MassSpectrometry
{
    public partial class ChargeStateAssignmentWrapper : IDisposable
    {
        bool m_averagineModel;
        bool m_commonOrganicModel;
        bool m_unbiasedModel;
        short m_minZ;
        short m_maxZ;
        bool m_doDeisotope;
        double m_accuracyC0;
        double m_accuracyC1;
        
        public ChargeStateAssignmentWrapper()
        {
            m_averagineModel = false;
            m_commonOrganicModel = true;
            m_unbiasedModel = false;
            m_minZ = 1;
            m_maxZ = 0;
            m_doDeisotope = false;
            m_accuracyC0 = 0.0025;
            m_accuracyC1 = 0.000007;
        }
        
        public void SetParameters(
            bool averagineModel,
            bool commonOrganicModel,
            bool unbiasedModel,
            short minZ,
            short maxZ,
            bool doDeisotope,
            double accuracyC0,
            double accuracyC1)
        {
            // Exactly one model must be chosen; none or several throws before any field changes.
            int count = 0;
            if (averagineModel) ++count;
            if (commonOrganicModel) ++count;
            if (unbiasedModel) ++count;
            
            if (count != 1)
            {
                throw new ArgumentException("Did not specify a single isotope model");
            }
            m_averagineModel = averagineModel;
            m_commonOrganicModel = commonOrganicModel;
            m_unbiasedModel = unbiasedModel;
            m_minZ = minZ;
            m_maxZ = maxZ;
            m_doDeisotope = doDeisotope;
            m_accuracyC0 = accuracyC0;
            m_accuracyC1 = accuracyC1;
        }

        /// <summary>
        /// Leaves m_minZ as it was and always picks exactly one of the averagine and common-organic
        /// models.
        /// </summary>
        public void SetParameters(
             bool averagineModel,
             short maxZ,
             bool doDeisotope,
             double accuracyC0,
             double accuracyC1)
        {
            m_averagineModel = averagineModel;
            m_commonOrganicModel = ! averagineModel;
            m_unbiasedModel = false;
            m_maxZ = maxZ;
            m_doDeisotope = doDeisotope;
            m_accuracyC0 = accuracyC0;
            m_accuracyC1 = accuracyC1;
        }

        public int AssignChargeStates(
            int[] pkId,
            double[] pkMz,
            double[] pkHt,
            int[] pkCs)
        {
            return this.AssignChargeStates(pkId, pkMz, pkHt, pkCs, null);
        }

        /// <summary>
        /// Writes each peak's charge, and its isotope cluster from 1 to pkCl when given; 0 where none.
        /// Deisotoping keeps each cluster's first peak and the lone peaks. Returns the peaks kept.
        /// </summary>
        public int AssignChargeStates(
            int[] pkId,
            double[] pkMz,
            double[] pkHt,
            int[] pkCs,
            int[] pkCl)
        {
            int count = pkMz.Length;
            // A scratch array stands in when pkCl is null, so clustering runs the same way.
            int[] cluster = pkCl ?? new int[count];
            int clusters = 0;
            Array.Clear(pkCs);
            Array.Clear(cluster);
            for (int i = 0; i < count; ++i)
            {
                // Charges are tried from highest to lowest, and the loop ends once peak i is in a
                // cluster, so the highest fitting charge wins and peaks claimed by an earlier
                // cluster are skipped.
                for (int z = m_maxZ; z >= m_minZ && cluster[i] == 0; --z)
                {
                    // Scales with m/z times z, e.g. m/z 500 at z 2 with the common-organic model
                    // gives 500 * 2 * 0.00065 = 0.65.
                    double lambda = pkMz[i] * z * (m_averagineModel ? 0.00054 : 0.00065);
                    for (int n = 1, last = i, j = i + 1; j < count; ++j)
                    {
                        // The window is centred on the last accepted peak, e.g. 500 at z 2 gives
                        // 500.50168, with tolerance 0.0025 + 0.000007 * 500.50168 ≈ 0.0060.
                        double mz = pkMz[last] + 1.00336 / z;
                        double tolerance = m_accuracyC0 + m_accuracyC1 * mz;
                        double ratio = pkHt[j] / pkHt[last] * n / lambda;
                        // Stopping at the first peak past the window assumes pkMz ascends.
                        if (pkMz[j] > mz + tolerance)
                        {
                            break;
                        }
                        // Peaks below the window or already clustered are passed over without
                        // ending the scan; unless the unbiased model is set, heights must fit
                        // within a factor of 3.
                        if (cluster[j] == 0 && pkMz[j] >= mz - tolerance
                            && (m_unbiasedModel || (ratio >= 1.0 / 3 && ratio <= 3)))
                        {
                            if (cluster[i] == 0)
                            {
                                // A cluster number is issued only when a first partner is found,
                                // so lone peaks keep cluster 0 and charge 0.
                                cluster[i] = ++clusters;
                                pkCs[i] = z;
                            }
                            cluster[j] = clusters;
                            pkCs[j] = z;
                            last = j;
                            ++n;
                        }
                    }
                }
            }
            if (!m_doDeisotope)
            {
                return count;
            }
            int kept = 0;
            // Clusters are numbered in order of their first peak, so a number above seen marks a
            // cluster's first peak; kept peaks are packed to the front and entries past kept are
            // left as they were.
            for (int i = 0, seen = 0; i < count; ++i)
            {
                if (cluster[i] == 0 || cluster[i] > seen)
                {
                    seen = Math.Max(seen, cluster[i]);
                    pkId[kept] = pkId[i];
                    pkMz[kept] = pkMz[i];
                    pkHt[kept] = pkHt[i];
                    pkCs[kept] = pkCs[i];
                    cluster[kept++] = cluster[i];
                }
            }
            return kept;
        }

        /// <summary>
        /// Holds no resources to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            
        }

        #endregion
    }
}
