using LandeTor;
using MinoFen;
using System;
using System.IO;

namespace DrasaFen
{
    /// <summary>
    /// Représente un compilateur de template Razor pour les vues FAH.
    /// </summary>
    public static class TemplateCompiler
    {
        /// <summary>
        /// Obtient un tableau d'octets compilés d'après un code HTML donné.
        /// </summary>
        /// <param name="html">Le code HTML à compiler.</param>
        /// <returns>Les données du code HTML compilé.</returns>
        public static Byte[] Compile(String html)
        {
            // First stage: converts the FAH template HTML into Razor template code.
            string code = new FahTemplateCompiler().Compile(html);

            using (MemoryStream compile = new MemoryStream())
            {
                new RazorCompiler().Compile(new TemplateCompileOptions() { Template = code, Output = compile });
                // The bytes are copied out before the using block disposes the stream.
                return compile.ToArray();
            }
        }
    }
}
