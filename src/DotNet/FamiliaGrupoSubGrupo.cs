/*
 * Holds three integers, Familia, Grupo and SubGrupo, with no logic.
 */
namespace DotNet
{
    public class FamiliaGrupoSubGrupo
    {
        public int Familia { get; set; }
        public int Grupo { get; set; }
        public int SubGrupo { get; set; }
    }
}
