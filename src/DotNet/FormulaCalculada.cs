using System.Collections.Generic;
using ClasesContract;

namespace DotNet
{
    /// <summary>
    /// A base expanded into its rubros, each with its sign.
    /// </summary>
    public class FormulaCalculada
    {
        public string Base { get; set; }
        public List<RubrosSigno> Rubros { get; set; }
    }
}
