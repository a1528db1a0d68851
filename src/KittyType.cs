/*
 * The kitties by their index in kitty_desc: Choco is 0 and Milton is 10, as
 * MainLogic.updateCatUnlockedProperties and KittyCondition.GINGER_INDEX count them.
 */
public enum KittyType
{
	Choco = 0,
	Vanilla,
	MrWhite,
	Hola,
	Puddin,
	Lucky,
	Sushi,
	Pan,
	Batcat,
	Ginger,
	Milton
}
