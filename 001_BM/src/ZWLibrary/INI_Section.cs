using System.Collections.Generic;

namespace ZWLibrary
{
    /// <summary>
    /// Секция файла конфигурации
    /// </summary>
    public class INI_Section
    {
        /// <summary>
        /// Конструктор секции.
        /// </summary>
        /// <param name="name">Имя секции.</param>
        public INI_Section(string name)
        {
            // The section name is stored as the first pair under a reserved key, so Length counts
            // it as one pair.
            _val = new List<System.Tuple<string, string>>();
            Add(NAME_LABEL,name);
        }
        private List<System.Tuple<string, string>> _val;
        //ключ - имя секции
        private const string NAME_LABEL="__NAME";

        /// <summary>
        /// Добавить пару ключ-значение
        /// </summary>
        /// <param name="param"></param>
        /// <param name="val"></param>
        public void Add(string param, string val)
        {
            _val.Add(new System.Tuple<string, string>(param, val));
        }

        /// <summary>
        /// Имя секции
        /// </summary>
        public string Name
        {
            get
            {
                return Get(NAME_LABEL);
            }
        }

        /// <summary>
        /// Прочитать значение ключа.
        /// Если ключ не существует, вернуть пустую строку.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal string Get(string param)
        {
            foreach (var v in _val)
            {
                // Keys are matched case-sensitively and the first match wins, so a pair added
                // twice with Add hides the second.
                if (param.Equals(v.Item1))
                {
                    return v.Item2;
                }
            }
            return "";
        }

        /// <summary>
        /// Количество пар в секции.
        /// </summary>
        public int Length
        {
            get
            {
                return _val.Count;
            }
        }

        /// <summary>
        /// Установить значение параметра в секции.
        /// </summary>
        /// <param name="paramName">имя параметра</param>
        /// <param name="val">новое значение</param>
        internal void Set(string paramName, string val)
        {
            // Set replaces the first pair with that key, or adds one when the key is absent.
            var index = _val.FindIndex(ind => ind.Item1.Equals(paramName));
            if (index < 0)
            {
                Add(paramName, val);
                return;
            }
            _val[index] = new System.Tuple<string, string>(paramName, val);
        }
        /// <summary>
        /// Сравнение секций по имени
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            //проверка на null и на нужный тип объекта сравнения
            if (obj == null || GetType() != obj.GetType()) return false;

            //преобразование и проверка на выполнения правила
            var section = (INI_Section)obj;

            // Only names are compared; sections with the same name but different values count as
            // equal.
            if (Name.Equals(section.Name))
                return true;

            return false;
        }
        /// <summary>
        /// дополнение сравнению Equals
        /// </summary>
        /// <returns>хэш код</returns>
        public override int GetHashCode()
        {
            // Equal sections have equal names, so the name's hash keeps them together.
            return Name.GetHashCode();
        }

    }
}
