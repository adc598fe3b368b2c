using System.Collections.Generic;

namespace PSIGContracts
{
    /// <summary>
    /// An entity to page through: its table and the fields (its key) that order its pages.
    /// </summary>
    public class PagingEntity
    {
        public EntidadPaginar Entidad { get; set; }
        public string Tabla { get; set; }
        public List<string> CamposOrden { get; set; }
    }
}
