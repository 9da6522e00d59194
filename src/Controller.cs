/*
 * Declares the direction enum and the input queries a controller answers: three action buttons, a
 * view toggle, fast move, pointer location, scroll direction, rotation-based movement and extra
 * rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace solvevo
{
	public enum Direction { none, up, down, left, right};

	interface IController
	{
		bool PrimaryAction();
		bool SecondaryAction();
		bool TertiaryAction();
		bool ToggleView();
		bool FastMove();
		Vector2 ControllerLocation();
		Direction Scroll();
		float Movement(float rotation);
		int ExtraRotation();
	}
}
