namespace PSIGDatos
{
}
