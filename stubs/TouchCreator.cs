// Replacement of the outside script TouchCreator, which fakes touches in the editor. The game only
// names the type (InputHelper keeps an unused field of it), so it holds nothing.
public class TouchCreator { }
