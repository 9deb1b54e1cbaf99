/*
 * Registers every creatable type whose name ends in "Service" as a lazy singleton under its
 * interfaces, then hands startup to CustomAppStart.
 */
using MvvmCross.Core.ViewModels;
using EasyEntry.Core.ViewModels;
using MvvmCross.Platform.IoC;

namespace EasyEntry.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();

            RegisterAppStart(new CustomAppStart());
        }
    }
}
