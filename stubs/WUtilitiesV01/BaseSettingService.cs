// Stand-in for the author's WUtilitiesV01 utility library: a settings service that reads its model
// from an XML file in the program's folder.
using System;
using System.IO;
using System.Xml.Serialization;

namespace WUtilitiesV01.Services
{
    public abstract class BaseSettingService<T> where T : new()
    {
        private T _model;

        protected abstract string _configFileName { get; }

        /// <summary>
        /// The settings, read once from the file; a missing file gives the defaults that OnInit sets.
        /// </summary>
        public T GetModel()
        {
            if (_model == null)
            {
                string file = Path.Combine(AppContext.BaseDirectory, _configFileName);
                T model = new T();
                if (File.Exists(file))
                    using (var stream = File.OpenRead(file))
                        model = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                _model = OnInit(model);
            }
            return _model;
        }

        protected virtual T OnInit(T model) => model;
    }
}
