/*
 * Drives one capture run on the card from the command line. parseArgs turns flag/value pairs into
 * a ParamModel, and Clarify converts them to card codes. Main then posts getCardParam, then
 * setCardParam with the ParamModel properties, then startRun with the launch time, in that order,
 * through HttpHelper.Post. After that it waits out the capture and polls the output folder until
 * one iq file per channel exists and is no longer in use, or until three seconds after the capture
 * should end. Each post result is only logged, so a failed call does not stop the later steps.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using WUtilitiesV01.Helper;
using System.Threading;

namespace adc
{
    class Program
    {
        /// <summary>
        /// Holds the raw command-line values until Clarify rewrites several of them in place into
        /// the codes the card expects.
        /// </summary>
        class ParamModel
        {

            #region 12号接口的参数
            /// <summary>
            /// Unix seconds of the planned start, taken from -s; Clarify derives startTime from it,
            /// and startRun sends it again.
            /// </summary>
            private uint _launchTime;
            [JsonProperty("launchTime")]
            public uint launchTime { get => _launchTime; set => _launchTime = value; }

            private DateTime _startTime;
            public DateTime startTime { get => _startTime; set => _startTime = value; }
            #endregion

            #region 6号接口的参数

            //clkMod
            private int _clockMode;
            public int clockMode { get => _clockMode; set => _clockMode = value; }


            //triggerMode
            private int _triggerMode;
            public int triggerMode { get => _triggerMode; set => _triggerMode = value; }

            //ddcFreq
            private double _ddcFreq;
            public double ddcFreq { get => _ddcFreq; set => _ddcFreq = value; }


            //sampleRate
            private double _sampleRate;
            public double sampleRate { get => _sampleRate; set => _sampleRate = value; }


            //ddcFactor
            private int _ddcFactor = 0;
            public int ddcFactor { get => _ddcFactor; set => _ddcFactor = value; }


            //channels
            private int _chEnable = 0;
            public int chEnable { get => _chEnable; set => _chEnable = value; }

            private string _path;
            public string path { get => _path; set => _path = value; }


            //scanSize
            private int _capSize;
            /// <summary>
            /// Capture length in seconds, taken from -l: Main sleeps this long and adds it to the
            /// file deadline.
            /// </summary>
            public int capSize { get => _capSize; set => _capSize = value; }

            //scanMode
            private int _capMode;
            public int capMode { get => _capMode; set => _capMode = value; }
   
            //rwScanMode
            private int _type;
            public int type { get => _type; set => _type = value; }


            //dataType
            private int _dataType;
            public int dataType { get => _dataType; set => _dataType = value; }

            #endregion

            /// <summary>
            /// Runs once, after all flags are set: it overwrites clockMode, triggerMode and
            /// chEnable with derived codes, so a second call would convert the already converted
            /// values again.
            /// </summary>
            public ParamModel Clarify() {
                // * 13 号接口
                startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(launchTime);

                capMode = 1;
                type = 0;
                // With ddcFactor 0, the value when -m is absent, dataType is 2; any other -m value
                // gives 0.
                dataType = ddcFactor == 0 ? 2 : 0;

                // * 6 号接口
                // -c 0 to 2 are looked up; a higher mode, as -c 3 in the field, is sent as given.
                clockMode = clockMode < 3 ? new int[] { 1, -1, 2 }[clockMode] : clockMode;
                // -t 0 becomes 1 and -t 1 becomes 0; any other value is outside the array and
                // throws.
                triggerMode = new int[] { 1, 0 }[triggerMode];
                // The plain count is saved before chEnable becomes a mask because Main's file loop
                // needs the count; swapping these lines would store the mask, for example 63
                // instead of 6.
                channelNumber = chEnable;

                // Turns the channel count into a mask of that many low bits, for example 3 becomes
                // 7 (binary 111) and 6 becomes 63.
                chEnable = (1 << chEnable) - 1;

                // Whatever -d supplied is replaced here.
                ddcFreq = 70; //* 70MHz

                return this;
            }
            #region 额外的扩展参数

            /// <summary>
            /// Channel count from -h, set only by Clarify; it is a field, not a property.
            /// </summary>
            public int channelNumber;
            #endregion
        }
        static void Main(string[] args)
        {
            bool testMode = false;
            if (testMode)
                WUtilitiesV01.WLogs.WLog.Instance.Error(@"启用测试模式！！！");
            WUtilitiesV01.WLogs.WLog.Instance.AddConsoleLogger();

            var lg = WUtilitiesV01.WLogs.WLog.Instance.AddFileLogger();

            WUtilitiesV01.WLogs.WLog.Instance.Info("******************启动********************");

            WUtilitiesV01.WLogs.WLog.Instance.Info("args:" + args.ExtJoin(" "));
            // parseArgs already calls Clarify, so param holds card codes from here on.
            var param = parseArgs(args);

            WUtilitiesV01.WLogs.WLog.Instance.Info($"启动时间：" + param.startTime.ExtToStr());
            #region "计算作业时点"

            Dictionary<string, object> kv = new Dictionary<string, object>();
            //然后将解析得到的参数也加上
            var propertyInfos = ReflectionHelper.PropertyInfos(typeof(ParamModel));
            // Each property becomes one key named after it, so renaming a ParamModel property
            // changes what setCardParam receives.
            foreach (var pi in propertyInfos) {
                kv.Add(pi.Name, pi.GetValue(param));
            }
            #endregion

            var setting = SettingService.Instance.GetModel();

            #region 返回参数信息
            // A null dictionary is sent as an empty JSON object.
            string result = HttpHelper.Post(setting.Ip, "getCardParam", null);
            WUtilitiesV01.WLogs.WLog.Instance.Info($"getCardParam：{result}");
            #endregion

            #region 1.设置参数信息
            result = HttpHelper.Post(setting.Ip, "setCardParam", kv);
            WUtilitiesV01.WLogs.WLog.Instance.Info($"setCardParam：{result}");
            #endregion
            #region 2.执行采集

            if (testMode) {
                var desDate = DateTime.Now.AddSeconds(3);
                // Test mode sets the launch to about three seconds from now, using the same
                // local-time epoch as Clarify.
                double dests = (desDate - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0))).TotalSeconds;
                param.launchTime = (uint)dests;
            }
            // The same dictionary is reused, so it is cleared before the three startRun keys are
            // added.
            kv.Clear();
            kv.Add("mode", 1);
            kv.Add("launchTime", param.launchTime);
            kv.Add("startMode", 1);
            result = HttpHelper.Post(setting.Ip, "startRun", kv);
            WUtilitiesV01.WLogs.WLog.Instance.Info($"startRun：{result}");
            #endregion

            #region 3. 等待文件落盘
            string file;
            // The sleep counts from now, not from startTime; with -l 15 the first file check comes
            // 15 seconds later.
            Thread.Sleep(param.capSize * 1000);
            string dir = Path.GetDirectoryName(param.path);
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(param.path);
            int count = 0;
            //迫于无奈留 3 秒的冗余，防止卡着时间线走了之后文件落盘不及时。
            while (param.startTime.AddSeconds(3 + param.capSize) > DateTime.Now) {
                count = 0;
                for (int i = 0; i < param.channelNumber; i++) {
                    // With -o C:/Monitor/a/run_FR and three channels, this checks
                    // run_FR_ch1_iq.dat through run_FR_ch3_iq.dat in C:/Monitor/a.
                    file = Path.Combine(dir, $"{fileNameWithoutExt}_ch{i + 1}_iq.dat");
                    WUtilitiesV01.WLogs.WLog.Instance.LogDelLater("check file exist" + file);
                    // A file counts only when it exists and IOHelper reports it not in use, so a
                    // file still being written is not counted yet.
                    if (File.Exists(file) && !IOHelper.FileHelper.IsUsing(file)) {
                        count++;
                    }
                }
                if (count == param.channelNumber) {
                    WUtilitiesV01.WLogs.WLog.Instance.Info("File all exists");
                    break;
                }
                Thread.Sleep(1000);
            }

            // Also reached when the deadline ends the loop while some files are missing or still
            // locked.
            if (count < param.channelNumber)
                WUtilitiesV01.WLogs.WLog.Instance.Error("等待3秒后文件仍没有落盘，" + param.path);
            else {
                for (int i = 0; i < param.channelNumber; i++) {
                    file = Path.Combine(dir, $"{fileNameWithoutExt}_ch{i + 1}_iq.dat");
                }
            }
            #endregion


            WUtilitiesV01.WLogs.WLog.Instance.Flush();
            WUtilitiesV01.WLogs.WLog.Instance.Info($"******************停止********************");
            WUtilitiesV01.WLogs.WLog.Instance.LogEmptyLine(1);

            System.Threading.Thread.Sleep(1500);
            lg.Flush();
        }

        /// <summary>
        /// 快速解析参数
        /// </summary>
        /// <param name="ps">参数数组</param>
        /// <returns>解析后的参数</returns>
        static ParamModel parseArgs(string[] ps) {
            Dictionary<string, string> res = new Dictionary<string, string>();

            // Arguments are read as flag/value pairs, so each flag must be followed by its value.
            for (int i = 0; i < ps.Length; i += 2) {
                // A repeated flag keeps its last value: the field example passes -l twice, so
                // capSize ends as 15.
                res[ps[i].Trim()] = ps[i + 1].Trim();
            }
            //现场效果
            //-s 1710468498 -c 3 -t 0 -d 30 -f 150 -m 0 -h 6 -l 5 -o C:/Monitor/20240315/1710468498_%Y%m%d_%H%M%S_FR -l 15
            ParamModel param = new ParamModel();


            foreach (KeyValuePair<string, string> kvp in res) {
                switch (kvp.Key) {
                    case "-s":
                        // Parse failures throw and are not caught, which ends the program before
                        // any post is sent.
                        param.launchTime = uint.Parse(kvp.Value);
                        break;
                    case "-c":
                        param.clockMode = int.Parse(kvp.Value);
                        break;
                    case "-t":
                        param.triggerMode = int.Parse(kvp.Value);
                        break;
                    case "-d":
                        param.ddcFreq = double.Parse(kvp.Value);
                        break;
                    case "-f":
                        param.sampleRate = double.Parse(kvp.Value);
                        break;
                    case "-m":
                        param.ddcFactor = int.Parse(kvp.Value);
                        break;
                    case "-h":
                        param.chEnable = int.Parse(kvp.Value);
                        break;
                    case "-o":
                        param.path = kvp.Value;
                        break;
                    case "-l":
                        param.capSize = int.Parse(kvp.Value);
                        break;
                    // Unknown flags are ignored.
                    default:
                        break;



                }
            }

            param.Clarify();
            return param;
        }
    }
}
