/*
 * Serves the person screen by turning person, face and file records from DBHelper.CasperHelper
 * into linked PersonData, FaceData and FileData objects, and by passing the screen's edits (names,
 * properties, ratings, ignore marks, face assignment and merging) back to that helper. Reads go
 * through CreatePersonData, which builds the primary face and every associated face, each paired
 * with its file, and gives up with null when any piece is missing. Write methods mostly check
 * their arguments, unwrap the underlying CASPERUtility objects and return the helper's success
 * flag. The class keeps no state of its own, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selnevel.VeinApp.FuncUnit.Person.Main.Data;
using Selnevel.VeinApp.Helper.DBHelper;
using DBHelper = Selnevel.VeinApp.Helper.DBHelper;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.Helper
{
    /// <summary>
    /// 人物画面用のDBHelper処理です。
    /// </summary>
    internal static class PersonDBHelper
    {
        #region 公開静的メソッド

        /// <summary>
        /// 人物情報取得します。
        /// </summary>
        /// <param name="personId">人物ID。</param>
        /// <returns>人物データ returnします。</returns>
        public static PersonData GetPersonData(int personId)
        {
            // The single ID is wrapped in an array and only the first returned element is
            // inspected; a person with no primary face or with a face lacking a file also yields
            // null, through CreatePersonData.
            PersonData personData = null;

            //人物情報を取得
            CASPERUtility.PersonObject[] wp = DBHelper.CasperHelper.GetPersonObjects(new int[] { personId });
            if (wp[0] == null)
            {
                return null;
            }
            personData = CreatePersonData(wp[0]);

            return personData;
        }

        /// <summary>
        /// 人物情報取得します。
        /// </summary>
        /// <param name="state">PersonState情報。</param>
        /// <returns>人物データ returnします。</returns>
        public static PersonData[] GetPersonDatas(int state)
        {
            // Two paths fill the same result list: the ignored state is answered through the
            // ignore face list, every other state by scanning all persons and matching
            // PersonState.
            IList<PersonData> resultDatas = new List<PersonData>();

            //ignoreフェースは例外
            if (state == DBHelper.DBDefines.PersonStateIgnored)
            {
                // Only the first ignored face is used to find its owning person, so this path
                // returns at most one PersonData, and none when there are no ignored faces or the
                // person can't be built.
                CASPERUtility.FaceObject[] ignoreFace = DBHelper.CasperHelper.GetIgnoreFaces();

                PersonData ignoreFaceData = null;
                if (ignoreFace.Length > 0)
                {
                    CASPERUtility.PersonObject p = DBHelper.CasperHelper.GetPersonObject(ignoreFace[0]);
                    if (p != null)
                    {
                        ignoreFaceData = CreatePersonData(p);
                    }

                    if (ignoreFaceData != null)
                    {
                        resultDatas.Add(ignoreFaceData);
                    }
                }
            }
            else
            {
                //人物情報一覧を取得
                foreach (var person in DBHelper.CasperHelper.GetPersonObjects())
                {
                    // A person is kept when its state matches and its data can be built; for the
                    // unknown state a person that already has a name is left out. Example: with
                    // state set to unknown, an unnamed unknown person is returned while one named
                    // by the user is skipped; for any other state the name test always passes.
                    if(person.PersonState == state)
                    {
                        PersonData p = CreatePersonData(person);
                        if (p != null)
                        {
                            //UnknownFaceに名前が付いている場合は表示しない
                            if (person.PersonState != DBHelper.DBDefines.PersonStateUnknown
                                || String.IsNullOrEmpty(person.PersonName))
                            {
                                //結果情報リストに追加
                                resultDatas.Add(p);
                            }
                        } 
                    }
                }
            }

            return resultDatas.ToArray();
        }

        /// <summary>
        /// 人物情報取得します。
        /// </summary>
        /// <param name="personName">人物名称</param>
        /// <returns>人物データ returnします。</returns>
        public static PersonData[] GetPersonDatas(string personName)
        {
            IList<PersonData> resultDatas = new List<PersonData>();
         
            // Every person the helper returns for the name is converted, and those whose data
            // can't be built (no primary face or a face without a file) are dropped instead of
            // failing the whole call.
            foreach (var person in  DBHelper.CasperHelper.GetPersonObjects(personName))
            {
                //名前定義データに対して人物情報を設定
                PersonData p = CreatePersonData(person);
                //人物情報取得に失敗した場合は人物情報がない
                if (p != null)
                {
                    //結果情報リストに追加
                    resultDatas.Add(p);
                }
            }

            return resultDatas.ToArray();
        }

        /// <summary>
        /// 人物データ内の代表フェース情報を取得します。
        /// </summary>
        /// <param name="person">人物データ。</param>
        /// <returns>代表フェース情報。</returns>
        public static FaceData GetPrimaryFaceData(PersonData person)
        {
            if (person == null)
            {
                throw new ArgumentNullException("person");
            }

            // The face found here is linked back to the caller's PersonData rather than to a new
            // one, and its FileData points back to this FaceData through CreateFileData.
            CASPERUtility.FaceObject faceObject = DBHelper.CasperHelper.GetPrimaryFaceObject(person.PersonObject);
            if (faceObject == null)
            {
                return null;
            }

            FaceData faceData = new FaceData(faceObject);

            CASPERUtility.FileObject fileObject = DBHelper.CasperHelper.GetFaceFileObject(faceObject);
            faceData.FileData = CreateFileData(fileObject, faceData);
            faceData.PersonData = person;

            return faceData;
        }

        /// <summary>
        /// 人物の名称を更新します。
        /// </summary>
        /// <param name="personData">人物データ。</param>
        /// <param name="newName">新規の人物名称。</param>
        /// <returns>処理の実施結果。</returns>
        public static bool SetPersonName(PersonData personData, string newName)
        {
            if (personData == null)
            {
                throw new ArgumentNullException("personData");
            }

            // The new name is wrapped by StringChanger.Updater before it is handed over; the
            // result is the helper's success flag.
            return DBHelper.CasperHelper.SetPersonName(personData.PersonObject, StringChanger.Updater(newName), false);
        }

        /// <summary>
        /// 人物を「登録」する処理
        /// </summary>
        /// <param name="personIDList">登録対象人物のIDリスト</param>
        /// <returns>処理結果</returns>
        public static bool RegisterUnregisterdPersons(IEnumerable<int> personIDList)
        {
            // Persons are resolved from the IDs first, and the method returns false without
            // changing anything when the first entry is null.
            CASPERUtility.PersonObject[] wp = DBHelper.CasperHelper.GetPersonObjects(personIDList);
            if (wp[0] == null)
            {
                return false;
            }

            bool result = false;

            //結果フラグを初期化
            bool isBatFlag = false;
            // Each person is registered by setting an empty name; a failure doesn't stop the loop.
            // Example: with three persons where the second fails, the first and third are still
            // updated and the method returns false.
            foreach (var w in wp)
            {
                //登録する
                if (!DBHelper.CasperHelper.SetPersonName(w, StringChanger.Updater(String.Empty), false))
                {
                    isBatFlag = true;
                }
            }
            result = !isBatFlag;

            return result;
        }

        /// <summary>
        /// フェースを「無視」状態にする
        /// </summary>
        /// <param name="targetFaces">無視状態にする対象フェースリスト</param>
        /// <returns>処理結果</returns>
        public static bool RegisterIgnoreFaces(IEnumerable<FaceData> targetFaces)
        {
            if (targetFaces == null)
            {
                throw new ArgumentNullException("targetFaces");
            }

            // The FaceData wrappers are reduced to their FaceObject values and passed to the
            // FaceObject overload, which does the actual registration.
            IList<CASPERUtility.FaceObject> faceObjectList = new List<CASPERUtility.FaceObject>();
            foreach (FaceData face in targetFaces)
            {
                faceObjectList.Add(face.FaceObject);
            }

            return RegisterIgnoreFaces(faceObjectList);
        }

        /// <summary>
        /// フェースを「無視」状態にする
        /// </summary>
        /// <param name="faceObjecktList">無視状態にする対象フェースオブジェクトのリスト</param>
        /// <returns>処理結果</returns>
        public static bool RegisterIgnoreFaces(IEnumerable<CASPERUtility.FaceObject> faceObjecktList)
        {
            if (faceObjecktList == null)
            {
                throw new ArgumentNullException("faceObjecktList");
            }

            // ここで無視の登録を実施
            if (faceObjecktList.Count() == 0)
            {
                // An empty list counts as success and skips the database call entirely; the IDs of
                // removed faces that the helper reports are discarded.
                return true;
            }

            int[] removeIds = null;
            return DBHelper.CasperHelper.RegisterIgnoreFaces(faceObjecktList, out removeIds);
        }

        /// <summary>
        /// フェースを「無視」状態にする
        /// </summary>
        /// <param name="faceIdList">無視状態にする対象フェースのIDリスト</param>
        /// <returns>処理結果</returns>
        public static bool RegisterIgnoreFaces(IEnumerable<int> faceIdList)
        {
            if (faceIdList == null)
            {
                throw new ArgumentNullException("faceIdList");
            }

            // ここで無視の登録を実施
            if (faceIdList.Count() == 0)
            {
                return false;
            }
            // An empty ID list returns false before any lookup; otherwise the IDs are resolved to
            // face objects and the FaceObject overload decides the result.
            CASPERUtility.FaceObject[] faces = DBHelper.CasperHelper.GetFaceObjects(faceIdList);

            bool result = RegisterIgnoreFaces(faces);

            return result;
        }

        /// <summary>
        /// 人物を「無視」状態にする
        /// </summary>
        /// <param name="personIDList">無視対象人物のIDリスト</param>
        /// <returns>処理結果</returns>
        public static bool RegisterIgnorePersons(IEnumerable<int> personIDList)
        {
            // All listed persons are resolved and passed to the helper in one call, after the same
            // first-entry null check used for registration.
            CASPERUtility.PersonObject[] wp = DBHelper.CasperHelper.GetPersonObjects(personIDList);
            if (wp[0] == null)
            {
                return false;
            }

            bool result = DBHelper.CasperHelper.RegisterIgnorePersons(wp);

            return result;
        }

        /// <summary>
        /// 各人物情報を更新
        /// </summary>
        /// <param name="personData">人物データ</param>
        /// <param name="newRelationshipType">更新後の続柄</param>
        /// <param name="newBirthday">更新後の生年月日</param>
        /// <returns>処理結果</returns>
        public static bool SetPersonProperties(PersonData personData, int newRelationshipType, DateTime newBirthday)
        {
            if (personData == null)
            {
                throw new ArgumentNullException("personData");
            }

            // Both values are wrapped by their Updater helpers and applied in a single helper call
            // together with the person object.
            return DBHelper.CasperHelper.SetPersonProperties(personData.PersonObject,
                                                                    IntegerChanger.Updater(newRelationshipType),
                                                                    DateTimeChanger.Updater(newBirthday));
        }


        /// <summary>
        /// 各顔情報の画像データの評価情報を更新
        /// </summary>
        /// <param name="targetFaces">顔情報一覧</param>
        /// <param name="newRating">更新後の評価</param>
        /// <returns>処理結果</returns>
        /// <remarks> 
        /// 見た目上、顔情報の評価を変更とあるが、 
        /// 実際はその顔情報から元画像情報データにトレースし、 
        /// 元画像情報のRatingを更新している。 
        /// </remarks>
        public static bool SetRating(IEnumerable<FaceData> targetFaces, int newRating)
        {
            if (targetFaces == null)
            {
                throw new ArgumentNullException("targetFaces");
            }

            // Faces are mapped to their source files and each file is added once, so a photo
            // holding several selected faces is rated a single time. Example: three faces where
            // two come from the same photo give two file objects. Duplicates are found by the
            // FileObject's own equality.
            List<CASPERUtility.FileObject> fileObjectList = new List<CASPERUtility.FileObject>();
            foreach (FaceData face in targetFaces)
            {
                if (!fileObjectList.Contains(face.FileData.FileObject))
                {
                    fileObjectList.Add(face.FileData.FileObject);
                }
            }

            return DBHelper.CasperHelper.SetRating(fileObjectList, newRating);
        }

        /// <summary>
        /// 人物の指定された顔の対応付けを変更
        /// </summary>
        /// <param name="personName">人物の名称</param>
        /// <param name="registFaces">指定された顔の一覧</param>
        /// <param name="primaryFaceIndex">代表人物画像の指定</param>
        /// <returns>Tuple.Item1 人物の PersonObject
        ///          Tuple.Item2 除去されたフェースのID一覧</returns>
        public static Tuple<CASPERUtility.PersonObject, int[]> RegisterFaceObjects(string personName, IEnumerable<CASPERUtility.FaceObject> registFaces, int primaryFaceIndex)
        {
            if (registFaces == null)
            {
                throw new ArgumentNullException("registFaces");
            }

            CASPERUtility.PersonObject resultPerson = null;
            int[] resultRemovedFace = null;
            Tuple<CASPERUtility.PersonObject, int[]> resultData = null;

            // The tuple is created only when the helper reports success; on failure the method
            // returns null instead of a tuple with empty items.
            if (DBHelper.CasperHelper.RegisterFaceObjects(personName, registFaces, primaryFaceIndex, out resultPerson, out resultRemovedFace, false))
            {
                resultData = new Tuple<CASPERUtility.PersonObject, int[]>(resultPerson, resultRemovedFace);
            }

            return resultData;
        }

        /// <summary>
        /// 人物の指定された顔の対応付けを変更
        /// </summary>
        /// <param name="targetPerson">変更対象人物の人物データオブジェクト</param>
        /// <param name="registFaces">指定された顔の一覧</param>
        /// <returns>除去されたフェースのID一覧。失敗時は null。</returns>
        public static int[] RegisterFaceObjects(PersonData targetPerson, FaceData[] registFaces)
        {
            if (targetPerson == null)
            {
                throw new ArgumentNullException("targetPerson");
            }

            int[] parmRemovedFaces = null;

            // The FaceData array is reduced to FaceObject values; the removed face IDs are
            // returned only on success, null otherwise.
            List<CASPERUtility.FaceObject> faceObjectList = new List<CASPERUtility.FaceObject>();
            foreach (FaceData face in registFaces)
            {
                faceObjectList.Add(face.FaceObject);
            }
            if (DBHelper.CasperHelper.RegisterFaceObjects(targetPerson.PersonObject, faceObjectList, out parmRemovedFaces))
            {
                return parmRemovedFaces;
            }

            return null;
        }

        /// <summary>
        /// 人物の代表顔情報の変更
        /// </summary>
        /// <param name="personData">対象人物データ</param>
        /// <param name="newPrimaryFace">変更後の代表顔情報</param>
        /// <returns>処理結果</returns>
        public static bool RegisterPrimaryFaceObject(PersonData personData, FaceData newPrimaryFace)
        {
            if (personData == null)
            {
                throw new ArgumentNullException("personData");
            }

            // The person and the new primary face are both unwrapped to their CASPERUtility
            // objects before the change is passed on.
            return DBHelper.CasperHelper.RegisterPrimaryFaceObject(personData.PersonObject, newPrimaryFace.FaceObject);
        }

        /// <summary>
        /// 人物を統合する
        /// </summary>
        /// <param name="targetPersonData">対象人物データ</param>
        /// <param name="integratePersonData">統合人物データリスト</param>
        /// <returns>処理結果</returns>
        public static bool IntegratePersons(PersonData targetPersonData, IEnumerable<PersonData> integratePersonData)
        {
            if (targetPersonData == null)
            {
                throw new ArgumentNullException("targetPersonData");
            }
            if (integratePersonData == null)
            {
                throw new ArgumentNullException("integratePersonData");
            }

            // Persons that appear more than once are merged only once; duplicates are found by the
            // PersonObject's own equality, so the helper receives each object a single time.
            IList<CASPERUtility.PersonObject> personObjectList = new List<CASPERUtility.PersonObject>();
            foreach (PersonData personData in integratePersonData)
            {
                if (!personObjectList.Contains(personData.PersonObject))
                {
                    personObjectList.Add(personData.PersonObject);
                }
            }

            bool result = DBHelper.CasperHelper.IntegratePersons(targetPersonData.PersonObject, personObjectList);

            return result;
        }

        /// <summary>
        /// 無視人物かどうか
        /// </summary>
        /// <param name="person">人物オブジェクト</param>
        /// <returns>処理結果</returns>
        public static bool IsIgnorePerson(CASPERUtility.PersonObject person)
        {
            // Passes the raw person object straight to the helper without converting it to
            // PersonData.
            bool result = DBHelper.CasperHelper.IsIgnorePerson(person);

            return result;
        }

        #endregion

        #region 非公開静的メソッド

        /// <summary>
        /// 人物情報作成します。
        /// </summary>
        /// <param name="personObject">人物オブジェクト。</param>
        /// <param name="faceObjectList">人物関連付け情報を表すフェースオブジェクト一覧。</param>
        /// <returns>人物データ returnします。</returns>
        public static PersonData CreatePersonData(CASPERUtility.PersonObject personObject, IList<CASPERUtility.FaceObject> faceObjectList)
        {
            // Builds the same object graph as the single-argument overload below, but takes the
            // associated faces from the caller's list instead of asking the helper for them.
            PersonData result = new PersonData(personObject);

            //代表フェース情報の作成
            CASPERUtility.FaceObject primaryFace = null;

            //人物に関連付けされた代表フェースデータを取得
            primaryFace = DBHelper.CasperHelper.GetPrimaryFaceObject(personObject);
            // Without a primary face, or without a file for it, no PersonData is produced and the
            // caller sees null.
            if (primaryFace == null)
            {
                return null;
            }
            FaceData primaryFaceData = new FaceData(primaryFace);
            primaryFaceData.PersonData = result;

            //フェース→ファイルデータ作成
            CASPERUtility.FileObject primaryFileObject = DBHelper.CasperHelper.GetFaceFileObject(primaryFace);
            if(primaryFileObject == null)
            {
                return null;
            }
            FileData primaryFileData = new FileData(primaryFileObject);
            primaryFileData.FaceData = primaryFaceData;

            primaryFaceData.FileData = primaryFileData;

            //人物に関連付けされた顔情報をセット----------------------
            List<string> filePathList = new List<string>();

            // Every listed face gets its own FaceData and FileData linked in both directions; one
            // face whose file can't be found makes the whole result null. The primary face's
            // FaceData is a separate instance even when the same face also appears in FaceList.
            foreach (var faceObject in faceObjectList)
            {
                FaceData faceData = new FaceData(faceObject);
                faceData.PersonData = result;

                //フェース→ファイルデータ作成
                CASPERUtility.FileObject fileObject = DBHelper.CasperHelper.GetFaceFileObject(faceObject);
                if(fileObject == null)
                {
                    return null;
                }
                FileData fileData = new FileData(fileObject);
                fileData.FaceData = faceData;
                faceData.FileData = fileData;

                //リストに追加
                result.FaceList.Add(faceData);
                //ダブリチェック用にフルパスリストを作成
                filePathList.Add(fileData.FullPath);


            }
            //人物オブジェクトの代表顔オブジェクトをセット
            result.PrimaryFaceData = primaryFaceData;

            //ファイルリストのセット
            result.FilePathList = filePathList;

            return result;
        }

        /// <summary>
        /// 人物情報作成します。
        /// </summary>
        /// <param name="personObject">人物オブジェクト。</param>
        /// <returns>人物データ returnします。</returns>
        private static PersonData CreatePersonData(CASPERUtility.PersonObject personObject)
        {
            // Asks the helper for the person's faces itself; otherwise follows the same steps,
            // null rules and linking as the overload above.
            PersonData result = new PersonData(personObject);

            //代表フェース情報の作成
            CASPERUtility.FaceObject primaryFace = null;

            //人物に関連付けされた代表フェースデータを取得
            primaryFace = DBHelper.CasperHelper.GetPrimaryFaceObject(personObject);
            if (primaryFace == null)
            {
                return null;
            }
            FaceData primaryFaceData = new FaceData(primaryFace);
            primaryFaceData.PersonData = result;

            //フェース→ファイルデータ作成
            CASPERUtility.FileObject primaryFileObject = DBHelper.CasperHelper.GetFaceFileObject(primaryFace);
            if (primaryFileObject == null)
            {
                return null;
            }
            FileData primaryFileData = new FileData(primaryFileObject);
            primaryFileData.FaceData = primaryFaceData;

            primaryFaceData.FileData = primaryFileData;

            //人物に関連付けされた顔情報をセット----------------------
            List<string> filePathList = new List<string>();

            // Any face without a file aborts the build and returns null, so callers such as
            // GetPersonDatas skip the whole person.
            foreach (var faceObject in DBHelper.CasperHelper.GetFaceObjects(personObject))
            {
                FaceData faceData = new FaceData(faceObject);
                faceData.PersonData = result;

                //フェース→ファイルデータ作成
                CASPERUtility.FileObject fileObject = DBHelper.CasperHelper.GetFaceFileObject(faceObject);
                if (fileObject == null)
                {
                    return null;
                }
                FileData fileData = new FileData(fileObject);
                fileData.FaceData = faceData;
                faceData.FileData = fileData;

                //リストに追加
                result.FaceList.Add(faceData);
                //ダブリチェック用にフルパスリストを作成
                filePathList.Add(fileData.FullPath);


            }
            //人物オブジェクトの代表顔オブジェクトをセット
            result.PrimaryFaceData = primaryFaceData;

            //ファイルリストのセット
            result.FilePathList = filePathList;
            

            return result;
        }

        /// <summary>
        /// ファイルデータ作成します。
        /// </summary>
        /// <param name="fileObject">ファイルオブジェクト。</param>
        /// <param name="faceData">ファイルデータに関連付ける顔データ。</param>
        /// <returns>ファイルデータ returnします。</returns>
        private static FileData CreateFileData(CASPERUtility.FileObject fileObject, FaceData faceData)
        {
            // Links the new file back to the given face; the face's own FileData is left for the
            // caller to set, as GetPrimaryFaceData does.
            FileData result = new FileData(fileObject)
            {
                FaceData = faceData
            };

            return result;
        }

        #endregion


        /// <summary>
        /// Returns the raw face objects for the IDs as the helper gives them, without building
        /// FaceData wrappers.
        /// </summary>
        public static CASPERUtility.FaceObject[] GetFaceObjects(IEnumerable<int> faceIdList)
        {
            return DBHelper.CasperHelper.GetFaceObjects(faceIdList);
        }




        /// <summary>
        /// Forwards to the helper with the raw person and face objects; the IDs of removed faces
        /// come back through removeIds.
        /// </summary>
        public static bool RegisterFaceObjects(CASPERUtility.PersonObject person, IEnumerable<CASPERUtility.FaceObject> faceObjects, out int[] removeIds)
        {
            return DBHelper.CasperHelper.RegisterFaceObjects(person, faceObjects, out removeIds);
        }
        
        /// <summary>
        /// 詳細情報取得
        /// </summary>
        /// <param name="f">対象ファイル情報</param>
        /// <returns>処理結果</returns>
        public static bool LoadDetailInfo(FileData f)
        {

            // The single file is wrapped in a list because the helper loads detail information for
            // a list of files; the helper's result is returned as is.
            IList<CASPERUtility.FileObject> fileObjectList = new List<CASPERUtility.FileObject>();
            fileObjectList.Add(f.FileObject);

            return DBHelper.CasperHelper.LoadDetailInfo(fileObjectList);

        }
    }
}
