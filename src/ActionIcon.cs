namespace ActionIcon
{
}
