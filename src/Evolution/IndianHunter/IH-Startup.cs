namespace Evolution.IndianHunter
{
}
