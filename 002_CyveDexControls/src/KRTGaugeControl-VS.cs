namespace CyveDex.Controls
{
}
