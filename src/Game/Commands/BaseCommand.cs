/*
 * Abstract command: subclasses implement Execute, and CanExecute allows execution by default.
 */
namespace LORRETEC.Game.Commands
{
    public abstract class BaseCommand
    {
        abstract public void Execute();
        public virtual bool CanExecute()
        {
            return true;
        }
    }
}
