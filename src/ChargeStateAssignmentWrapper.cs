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
        
        /// <summary>
        /// The defaults select only the common organic model, which matches the one-model rule that
        /// SetParameters enforces.
        /// </summary>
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
            int count = 0;
            if (averagineModel) ++count;
            if (commonOrganicModel) ++count;
            if (unbiasedModel) ++count;
            
            // The count is checked before any field is written, so a rejected call leaves the
            // previous settings in place.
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
        /// This overload always leaves exactly one model set, either averagine or common organic.
        /// It never changes m_minZ, which keeps its earlier value.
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
            // Forwards to the five-argument overload with null as the last argument.
            return this.AssignChargeStates(pkId, pkMz, pkHt, pkCs, null);
        }

        /// <summary>
        /// Empty here. Overrides can release resources, and Dispose calls this with disposing set
        /// to true.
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
