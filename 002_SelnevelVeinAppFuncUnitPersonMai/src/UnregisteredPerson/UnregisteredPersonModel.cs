/*
 * A person model whose constructor starts it with an empty observable list of person data, which
 * bindings can watch as entries are added.
 */
using System.Collections.ObjectModel;
using Selnevel.VeinApp.FuncUnit.Person.Main.Model;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.UnregisteredPerson
{
    internal class UnregisteredPersonModel : PersonModel
    {
        public UnregisteredPersonModel()
        {
            PersonDataList = new ObservableCollection<Data.PersonData>();
        }
    }
}
