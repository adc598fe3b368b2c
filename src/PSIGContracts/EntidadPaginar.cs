/*
 * Names two entity kinds, ClieContrato and Rubro, with implicit values 0 and 1.
 */
namespace PSIGContracts
{
    public enum EntidadPaginar
    {
        ClieContrato,
        Rubro
    }
}
