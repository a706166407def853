/*
 * Holds the card address that Program posts to, loaded through the shared base settings service,
 * which is given Config.Adc.xml as its file name.
 */
using System.Net.NetworkInformation;

namespace adc
{
    public class SettingModel
    {
        string _ip;
        public string Ip
        {
            get => _ip;
            set => _ip = value;
        }
    }
    public class SettingService
    : WUtilitiesV01.Services.BaseSettingService<SettingModel>
    {
        public static SettingService Instance = new SettingService();
        protected override SettingModel OnInit(SettingModel model) {
            if (string.IsNullOrEmpty(model.Ip))
                model.Ip = "192.168.0.1";
            return base.OnInit(model);
        }
        protected override string _configFileName
        {
            get
            {
                return "Config.Adc.xml";
            }
        }


    }
}
