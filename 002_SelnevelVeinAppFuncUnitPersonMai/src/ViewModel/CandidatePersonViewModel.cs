/*
 * Presents one candidate person with a name, a text width and a decoded thumbnail. The constructor
 * wraps the given person's object in a new PersonData, takes the image path, decodes it and only
 * then subscribes to that PersonData's PropertyChanged. When PrimaryFaceData changes, the path is
 * read again and the thumbnail is decoded again. Name, PreviousPerson and PreviousFace changes are
 * passed on unchanged, and exceptions are rethrown as VA exceptions.
 */
using System;
using System.ComponentModel;
using System.IO;

using System.Windows.Media;

using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.Exceptions;
using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.CommonCustomControl.ImageQueue;
using Selnevel.VeinApp.CommonCustomControl.DataModel;
using Selnevel.VeinApp.Imaging;

using Selnevel.VeinApp.Common.Utilities;



using Selnevel.VeinApp.FuncUnit.Person.Main.Common.Constants;
using Selnevel.VeinApp.FuncUnit.Person.Main.Data;


namespace Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel
{
    internal class CandidatePersonViewModel : ViewModelBase
    {
        public PersonData PersonData { get; set; }

        private ImageDecoder imageDecoder;

        public string Name { get { return PersonData.Name; } }

        private double _TextWidth;
        public double TextWidth 
        { 
            get { return _TextWidth; }
            set { _TextWidth = value; }
        }

        public string ImagePath { get; set; }

        public ImageSource ThumbnailImage { get; private set; }

        public CandidatePersonViewModel(PersonData person, double textBoxSize)
        {
            // Leaves 28 units of the text box for other content, for example 100 gives 72.
            TextWidth = (textBoxSize - 28);

            PersonData = new PersonData(person.PersonObject);

            // The path comes from the argument's PrimaryFaceData, not from the new wrapper.
            ImagePath = person.PrimaryFaceData.FullPath;

            // The decoder has to exist before UpdateThumbnailImage runs on the next line.
            imageDecoder = new ImageDecoder();

            UpdateThumbnailImage();

            PersonData.PropertyChanged += new PropertyChangedEventHandler(PersonDataChanged);
        }

        private void PersonDataChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                switch (e.PropertyName)
                {
                    case "PrimaryFaceData":
                        {
                            ImagePath = PersonData.PrimaryFaceData.FullPath;

                            // ThumbnailImage has a private setter that raises nothing, so the
                            // notification is raised by hand after decoding.
                            UpdateThumbnailImage();
                            OnPropertyChanged("ThumbnailImage");
                        }
                        break;
                    // PersonData reports the name as Name.
                    case "Name":
                        OnPropertyChanged("Name");
                        break;
                    case "PreviousPerson":
                        OnPropertyChanged("PreviousPerson");
                        break;
                    case "PreviousFace":
                        OnPropertyChanged("PreviousFace");
                        break;
                    default:
                        break;
                }
            }
            catch (VAException)
            {
                // VA exceptions pass through as they are, while other exceptions are wrapped below
                // with the original as inner exception.
                throw;
            }
            catch (OutOfMemoryException ex)
            {
                throw new VAOutOfMemoryException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                throw new VAUnknownException(ex.Message, ex);
            }
        }

        private void UpdateThumbnailImage()
        {
            ImageSource image = null;

            try
            {
                // Decoding only happens for files that IsSupportFileEx accepts.
                FileInfo fileInfo = new FileInfo(ImagePath);

                if (CommonBusinessProcess.IsSupportFileEx(fileInfo))
                {
                    image = imageDecoder.Decode(ImagePath);
                }
            }
            finally
            {
                // The finally block shows the question icon when the file is unsupported, when the
                // decoder returns null, or when decoding throws, and in that last case the
                // exception still propagates.
                if (image == null)
                {
                    ThumbnailImage = IconImageFactory.QuestionIconImage;
                }
                else
                {
                    ThumbnailImage = image;
                }
            }
        }
    }
}
