/*
 * The kind of database a connection was opened for; BDSeven takes the company argument as the
 * complete connection string.
 */
namespace ConnectionUtils
{
    public enum TipoBD
    {
        BDPsig,
        BDSeven
    }
}
