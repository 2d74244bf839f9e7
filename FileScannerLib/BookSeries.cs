using System.Diagnostics.Contracts;

namespace FileScannerLib
{
    /// <summary>
    /// Описание сериала книг
    /// </summary>
    public class BookSeries
    {
        /// <summary>
        /// Название сериала
        /// </summary>
        public string Name;
        /// <summary>
        /// Номер в сериале
        /// </summary>
        public int Number;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Серия</param> 
        /// <param name="number">Номер</param>
        public BookSeries(string name, int number)
        {
            Name = name;
            Number = number;
        }

        /// <summary>
        /// Получить строковое предстваление номера
        /// </summary>
        /// <returns>Строка</returns>
        public string StrNumber()
        {
            // Zero or a negative number means the book has no position in the series, so it shows
            // as empty.
            if (Number > 0)
                return Number.ToString();
            else
                return string.Empty;
        }
        /// <summary>
        /// Получить строку в скобках (Серия - 1)
        /// </summary>
        /// <returns>Строка</returns>
        public string GetBracketStr()
        {                        
            // A null Name is not equal to string.Empty, so null takes this branch and gives "()"
            // or "( - n)". For example "Saga" with 2 gives "(Saga - 2)".
            if (Name != string.Empty)
            {                
                string strnum = StrNumber();
                if (strnum != string.Empty)
                    return "(" + Name + " - " + strnum + ")";
                else
                    return "(" + Name + ")";
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
