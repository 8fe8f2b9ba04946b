/*
 * Exercises the person store, the settings file and request-failure handling through three xUnit
 * facts. The first fact creates faces in a fresh folder, then takes them through naming, renaming,
 * merging, exclusion and re-registration, re-reading the person queries after every step. The
 * second deletes the settings file, checks the defaults, round-trips saved values, then corrupts
 * the file to check the fallback. The third checks that a plain failure result returns quietly
 * while disk-full and out-of-memory results throw.
 */
using System;
using System.IO;
using System.Linq;
using CASPERUtility;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Configurations;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.Helper.DBHelper;
using Xunit;

namespace VeinApp.Tests
{
    public class PersonDatabaseTests
    {
        [Fact]
        public void FacesAreNamedRenamedMergedExcludedAndTakenBack()
        {
            string folder = TestHost.NewFolder();
            FaceObject first = CasperHelper.AddDetectedFace(Path.Combine(folder, "1.jpg"), DateTime.Today, null);
            // Passing the first face's person groups both faces under one person, which is why the
            // unknown-state query expects a face count of two.
            FaceObject second = CasperHelper.AddDetectedFace(Path.Combine(folder, "2.jpg"), DateTime.Today, CasperHelper.GetPersonObject(first));
            FaceObject third = CasperHelper.AddDetectedFace(Path.Combine(folder, "3.jpg"), DateTime.Today, null);
            Assert.Contains(PersonDBHelper.GetPersonDatas(DBDefines.PersonStateUnknown), person => person.ID == first.PersonId && person.FaceList.Count == 2);

            // Item1 of the returned tuple carries the person that now owns both faces.
            int alice = PersonDBHelper.RegisterFaceObjects("Alice", new[] { first, second }, 0).Item1.PersonId;
            PersonData aliceData = PersonDBHelper.GetPersonData(alice);
            Assert.Equal("Alice", aliceData.Name);
            Assert.Equal(new[] { first.FaceId, second.FaceId }, aliceData.FaceList.Select(face => face.FaceId));
            Assert.Contains(PersonDBHelper.GetPersonDatas(DBDefines.PersonStateNamed), person => person.ID == alice);

            Assert.True(PersonDBHelper.SetPersonName(aliceData, "Alicia"));
            Assert.Equal("Alicia", PersonDBHelper.GetPersonData(alice).Name);

            int bob = PersonDBHelper.RegisterFaceObjects("Bob", new[] { third }, 0).Item1.PersonId;
            // Bob appears twice in the merge list, so the merge must tolerate duplicates; Alice
            // ends with 2 + 1 = 3 faces and Bob no longer resolves.
            Assert.True(PersonDBHelper.IntegratePersons(PersonDBHelper.GetPersonData(alice), new[] { PersonDBHelper.GetPersonData(bob), PersonDBHelper.GetPersonData(bob) }));
            Assert.Equal(3, PersonDBHelper.GetPersonData(alice).FaceList.Count);
            Assert.Null(PersonDBHelper.GetPersonData(bob));

            FaceData excluded = PersonDBHelper.GetPersonData(alice).FaceList.Single(face => face.FaceId == third.FaceId);
            // Excluding the face takes it out of Alice, 3 to 2, and puts it under the single
            // ignored-state person.
            Assert.True(PersonDBHelper.RegisterIgnoreFaces(new[] { excluded }));
            Assert.Equal(2, PersonDBHelper.GetPersonData(alice).FaceList.Count);
            Assert.Contains(PersonDBHelper.GetPersonDatas(DBDefines.PersonStateIgnored).Single().FaceList, face => face.FaceId == third.FaceId);

            FaceData ignored = PersonDBHelper.GetPersonDatas(DBDefines.PersonStateIgnored).Single().FaceList.Single(face => face.FaceId == third.FaceId);
            // Re-registering the ignored face onto Alice returns an empty collection, brings her
            // back to 3 faces and removes the face from every ignored person.
            Assert.Empty(PersonDBHelper.RegisterFaceObjects(PersonDBHelper.GetPersonData(alice), new[] { ignored }));
            Assert.Equal(3, PersonDBHelper.GetPersonData(alice).FaceList.Count);
            Assert.DoesNotContain(PersonDBHelper.GetPersonDatas(DBDefines.PersonStateIgnored).SelectMany(person => person.FaceList), face => face.FaceId == third.FaceId);

            // A new person starts with ID 0 and an empty, non-null face list.
            PersonData empty = new PersonData();
            Assert.Equal(0, empty.ID);
            Assert.Empty(empty.FaceList);
        }

        [Fact]
        public void SettingsAreSavedReadBackAndFallBackToTheDefaults()
        {
            string file = Path.Combine(ApplicationEnvironment.GetLocalApplicationDataPath(ApplicationEnvironment.FolderType.AddOn, new[] { "Person" }), "PersonSettings.xml");
            // Deleting the file first makes the load below start from the built-in defaults.
            File.Delete(file);
            PersonSettings settings = new PersonSettings();
            settings.LoadPersonSettings();
            Assert.Equal(SortType.Date, settings.PersonSetting.SortType);
            Assert.Equal(ThumbnailMode.Face, settings.PersonSetting.RegisteredThumbnailMode);
            // The maximum slider position stays 288 after the save and reload below, while sort
            // type and slider position come back as saved.
            Assert.Equal(288, settings.PersonSetting.MaxSliderPosition);

            settings.PersonSetting.SortType = SortType.Name;
            settings.PersonSetting.SliderPosition = 40;
            Assert.True(PersonSettings.SavePersonSettings(settings.PersonSetting));
            PersonSettings read = new PersonSettings();
            read.LoadPersonSettings();
            Assert.Equal(SortType.Name, read.PersonSetting.SortType);
            Assert.Equal(40, read.PersonSetting.SliderPosition);
            Assert.Equal(288, read.PersonSetting.MaxSliderPosition);

            // Truncated XML cannot be parsed, so the load falls back to the default date sort.
            File.WriteAllText(file, "<PersonSettings><SortType>");
            PersonSettings broken = new PersonSettings();
            broken.LoadPersonSettings();
            Assert.Equal(SortType.Date, broken.PersonSetting.SortType);
            // Removing the file again keeps the next run starting from the defaults.
            File.Delete(file);
        }

        [Fact]
        public void FailedRequestsThrowOnlyWhenTheProgramMustEnd()
        {
            // A failure result of the ResultCode type must return without an exception, otherwise
            // the fact fails.
            PersonAddOnHelper.ThrowRequestProcessException(PersonAddOnHelper.RequestProcessErrorType.ResultCode, "TreeViewUnit", "CreateTreeNode", VAResultCode.Error(VAResultCode.Module.BaseUnit, VAResultCode.Result.Failure));
            // Disk-full throws even when the error type is OutParam.
            Assert.Throws<VADiskFullException>(() => PersonAddOnHelper.ThrowRequestProcessException(PersonAddOnHelper.RequestProcessErrorType.OutParam, "BaseUnit", "ShowDialog", VAResultCode.Error(VAResultCode.Module.BaseUnit, VAResultCode.Result.DiskFull)));
            Assert.Throws<VAOutOfMemoryException>(() => PersonAddOnHelper.ThrowRequestProcessException(PersonAddOnHelper.RequestProcessErrorType.ResultCode, "BaseUnit", "ShowDialog", VAResultCode.Error(VAResultCode.Module.BaseUnit, VAResultCode.Result.OutOfMemory)));
        }
    }
}
