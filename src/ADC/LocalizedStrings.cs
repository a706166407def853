namespace ADC
{
    /// <summary>
    /// class required to do locallazation
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// Defines local exposing string resource
        /// </summary>
        private static ADC.Resources.L10n localizedresources =
                            new ADC.Resources.L10n();

        /// <summary>
        /// Default constructor
        /// </summary>
        public LocalizedStrings()
        {
            
        }

        /// <summary>
        /// Returns As string resource
        /// </summary>
        public ADC.Resources.L10n Localizedresources
        {
            // A single static L10n instance is shared by every LocalizedStrings object, so all
            // bindings read the same resources.
            get { return localizedresources; }
        }
    }
}
