namespace PsigInterfaces
{
}
