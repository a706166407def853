namespace ADC
{
    /// <summary>
    /// class to handle operator name and related provisioning files data
    /// </summary>
    public class CDataConfigUtils
    {
        /// <summary>
        /// field for MCC / MNC code length
        /// </summary>
        private int _codeLength = 3;
        /// <summary>
        /// Property for MCC / MNC code length
        /// </summary>
        public int CodeLength { get { return _codeLength; } }
        
        /// <summary>
        /// constructor for CDataConfigUtils
        /// </summary>
        public CDataConfigUtils()
        {
        }



    }

    /// <summary>
    /// class to hold operators and their corresponding provisioning files
    /// </summary>
    public class Operators
    {
        /// <summary>
        /// Operator name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// operator' s provisioning file
        /// </summary>
        public string ProvFile { get; set; }
        
        /// <summary>
        /// consturtor for Operators
        /// </summary>
        public Operators()
        {

        }
    }
}
