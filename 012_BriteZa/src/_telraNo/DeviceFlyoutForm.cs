namespace _telraNo
{
}
