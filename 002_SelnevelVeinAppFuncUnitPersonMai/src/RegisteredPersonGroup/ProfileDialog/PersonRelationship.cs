/*
 * Maps a Person XML root to an array of Relationship entries for XmlSerializer, filling ID, Name
 * and Default from each element's id, name and default attributes.
 */
using System;
using System.Xml.Serialization;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog
{
    [XmlRoot("Person")]
    public class PersonRelationship
    {
        #region Public public

        /// <summary>
        /// XmlElement on the array makes each Relationship element sit directly under Person, with
        /// no wrapping element.
        /// </summary>
        [XmlElement("Relationship")]
        public Relationship[] RelationshipList { get; set; }

        #endregion

        #region Embed public class

        public class Relationship
        {
            [XmlAttribute("id")]
            public Int32 ID { get; set; }

            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlAttribute("default")]
            public bool Default { get; set; }
        }

        #endregion
    }

}
