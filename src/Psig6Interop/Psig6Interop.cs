namespace Psig6Interop
{
}
