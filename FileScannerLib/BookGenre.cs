/*
 * Holds a genre name with a percentage and renders it as text, showing the percentage in brackets
 * only when it is neither 0 nor 100.
 */
#region Using

using System.Diagnostics.Contracts;

#endregion

namespace FileScannerLib
{
    /// <summary>Жанр книги</summary>
    public class BookGenre
    {
        /// <summary>Название жанра</summary>
        public string genre;

        /// <summary>Процент</summary>
        public int percent;

        /// <summary>Создание жанра</summary>
        /// <param name="agenre">Жанр</param>
        /// <param name="apercent">Процент</param>
        public BookGenre(string agenre, int apercent)
        {
            this.genre = agenre;
            this.percent = apercent;
        }

        /// <summary>Получение строкового представления</summary>
        /// <returns>Строка</returns>
        public string GetStr()
        {
            // A value of 0 or 100 is left out, so ("sf", 100) gives "sf" while ("sf", 40) gives
            // "sf (40)"; other values, including negative ones, are printed as they are.
            if (this.percent == 0 || this.percent == 100)
            {
                return this.genre;
            }

            return this.genre + " (" + this.percent.ToString() + ")";
        }
    }
}
