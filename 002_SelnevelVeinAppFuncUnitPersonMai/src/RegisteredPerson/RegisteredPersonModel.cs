/*
 * Model for the registered-person view; its constructor gives PersonDataList an empty
 * ObservableCollection of PersonData.
 */
using System.Collections.ObjectModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Model;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPerson
{
    internal class RegisteredPersonModel: PersonModel
    {
        public RegisteredPersonModel()
        {
            PersonDataList = new ObservableCollection<PersonData>();
        }
    }
}
