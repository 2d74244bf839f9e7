/*
 * Wraps a user-supplied C# fragment in a generated class that implements IMacro, compiles it in
 * memory with CodeDOM, and keeps one instance of it. All compiling happens in the constructor,
 * which throws ArgumentException if compiling, creating the instance or the cast fails.
 * GetBookName then forwards each BookFile to that instance. The fragment must append its text to
 * the StringBuilder named result, which the generated method returns.
 */
using System;
using System.Text;
using System.Security;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using FileScannerLib;

namespace BookNameMacroLib
{
    public class BookNameMacro
    {
        private const string stErrGetBookName = "Ошибка компиляции скрипта для получения имени файла книги";
        private readonly IMacro macro;
        
        public BookNameMacro(string code)
        {
            //фуцкция, возвращает имя файла для сохранения найденной книги... --> отдельный скрипт -->
            string str = "using System;\r\n" +
                "using System.Text;\r\n"+
"using FileScannerLib;\r\n"+
"namespace BookNameMacroLib {\r\n" +
"    public class BookFileName : IMacro\r\n    {"+
        "\r\n        public string GetBookName(BookFile bf)\r\n        {"+
             "\r\n            StringBuilder result = new StringBuilder();\r\n" + //тело скрипта переносим сюда
"" + code + "\r\n"+
"            return result.ToString();\r\n" +
"         }\r\n" +
"    }\r\n" +
"}";
            //<-- конец скрипта для получения имени книги
            //компиляция
            CSharpCodeProvider cc = new CSharpCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = true;

            // Referencing the running assembly lets the generated code resolve IMacro and BookFile
            // from FileScannerLib.
            parameters.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
            CompilerResults cr = cc.CompileAssemblyFromSource(parameters, str);

            if (cr.Errors.HasErrors)
            {
                throw new ArgumentException(string.Format(stErrGetBookName + "\nLine: {0}, Column: {1}, Error: {2}", cr.Errors[0].Line-9, cr.Errors[0].Column, cr.Errors[0].ErrorText));
            }
            
            // This name must match the namespace and class written into the wrapper above, or the
            // instance is null.
            object o = cr.CompiledAssembly.CreateInstance("BookNameMacroLib.BookFileName");
            if (o == null) { throw new ArgumentException(stErrGetBookName + ": create class error!"); }
            
            macro = o as IMacro;
            if (macro == null) { throw new ArgumentException(stErrGetBookName + ": interface IMacro error!"); }
        }
        
        /// <summary>
        /// Compiled once in the constructor, so repeated calls only run the compiled method.
        /// </summary>
        public string GetBookName(BookFile bf)
        {
            return macro.GetBookName(bf);
        }
    }
}
