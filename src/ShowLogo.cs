/*
 * Timed action for the logo screen: once iterations equals 70, the end value passed to the base,
 * it changes from that screen to the splash screen, shows the menu scene underneath and deletes
 * itself.
 */
namespace Cowbots
{
    class ShowLogo : Action
    {
        //Fields//
        Screen screen;

        //Constructors//
        public ShowLogo(Screen screen)
            : base(70)
        {
            this.screen = screen;
        }

        public override void Update()
        {
            if (iterations == endValue)
            {
                Game1.screenManager.ChangeScreen(screen, Game1.screenManager.screens[(int)Screens.Splash], Transition.FadeToBlack, Transition.FadeToBlack, 100, 120);
                Game1.screenManager.screens[(int)Screens.MenuScene].Show(Transition.Fade, 1);
                Delete();
            }

            base.Update();
        }
    }
}
