/*
 * Holds the result recorded for one tested class: its name, a parser result and an ordered list of
 * messages. A new instance starts with an empty name and an empty message list, while ParseResult
 * stays null until set.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace AG
{
    [LicenseProviderAttribute(typeof(TALNOZO.jBN))]
    public class TestResult
    {
        #region Поля и свойства

        private string _className;
        public string ClassName
        {
            get
            {
                return _className;
            }
            set
            {
                _className = value;
            }
        }

        private AG.ParserResult _parseResult;
        public AG.ParserResult ParseResult
        {
            get
            {
                return _parseResult;
            }
            set
            {
                _parseResult = value;
            }
        }

        private LinkedList<string> _messages;
        public LinkedList<string> Messages
        {
            get
            {
                return _messages;
            }
            set
            {
                _messages = value;
            }
        }

        #endregion Поля и свойства

        #region Конструкторы

        /// <summary>
        /// LicenseManager.Validate throws when no license is granted, and since this runs in the
        /// static constructor, the first use of the type then fails with a
        /// TypeInitializationException.
        /// </summary>
        static TestResult()
        {
            LicenseManager.Validate(typeof(TestResult));
        }

        public TestResult()
        {
            _className = "";
            _messages = new LinkedList<string>();
        }

        #endregion Конструкторы
    }
}
