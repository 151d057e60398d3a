/*
 * Declares a callback type that takes one Destroyable argument and returns nothing.
 */
namespace Evolution{
	
	public delegate void DestroyedHandler(Destroyable destroyed);
	
}
