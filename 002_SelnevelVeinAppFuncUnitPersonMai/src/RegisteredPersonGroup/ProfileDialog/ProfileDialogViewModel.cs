/*
 * Backs a dialog for editing a registered person's profile. Assigning SelectedPersonDataViewModel
 * copies the primary face, name, relationship and birthday into editable properties; the birthday
 * is held as three strings that SelectedBirthday joins into a DateTime or splits apart. The year,
 * month and day key-down commands clamp typed values and clear the isRegister flag until the three
 * fields are all filled or all empty, and registering is allowed only while that flag is set and
 * the name validates. The calendar command seeds and toggles a picker whose chosen date is written
 * back into the fields. Registering raises RegisterExecuted and then closes the dialog; cancelling
 * only closes it.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using Selnevel.VeinApp.Common.CommonClasses;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.Person.Main.ViewModel;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.RegisteredPersonGroup.ProfileDialog
{
    /// <summary>
    /// Close, used by both the register and cancel commands, comes from DialogViewModel; nothing in
    /// this class writes edits back to the assigned PersonDataViewModel.
    /// </summary>
    internal class ProfileDialogViewModel : DialogViewModel
    {
        private PersonDataViewModel selectedPersonDataViewModel;
        private String selectedThumbnailFilePath;
        private ImageSource selectedThumbnailImage;
        /// <summary>
        /// One-based number of the face being shown; it stays 0 until a face matches.
        /// </summary>
        private Int32 selectedPersonFaceNo;
        private String selectedPersonName;
        private Int32 selectedRelationshipType;
        /// <summary>
        /// The birthday is kept as three separate strings so each text box can be edited on its
        /// own; SelectedBirthday combines them.
        /// </summary>
        private String selectedBirthdayYear;
        private String selectedBirthdayMonth;
        private String selectedBirthdayDay;
        /// <summary>
        /// Held as text formatted with the invariant culture from the setting, for example 20
        /// becomes "20".
        /// </summary>
        private String personNameMaxLength;
        private String dialogShowCommand;
        private Boolean isCalendarOpen;
        private DateTime selectedCalendarBirthday;
        /// <summary>
        /// False while a birthday field is being edited, true again once the three fields agree.
        /// </summary>
        private Boolean isRegister = true;
        private ObservableCollection<ComboBoxItem> relationshipComboBoxItems;

        public PersonDataViewModel SelectedPersonDataViewModel
        {
            get { return this.selectedPersonDataViewModel; }
            set
            {
                if (this.selectedPersonDataViewModel == value) { return; }
                this.selectedPersonDataViewModel = value;
                // The path and image start from the primary face; SelectedPersonFaceCount reads
                // through this property, so it must be assigned before that getter is used.
                this.SelectedThumbnailFilePath = this.selectedPersonDataViewModel.PrimaryFaceDataViewModel.FullPath;
                //Face information
                this.SelectedThumbnailImage = this.selectedPersonDataViewModel.PrimaryFaceDataViewModel.FaceData.Decode();
                // Finds the one-based number of the face whose path matches the primary face, for
                // example a match at index 2 gives 3. Because the field is already set, the
                // SelectedPersonFaceNo setter reloads the path and image from that list entry. If
                // no path matches, the previous number stays.
                for (var i = 0; i < this.selectedPersonDataViewModel.PersonFaceCount; i++)
                {
                    if (this.selectedPersonDataViewModel.PersonData.FaceList[i].FullPath == this.selectedPersonDataViewModel.PrimaryFaceDataViewModel.FaceData.FullPath)
                    {
                        this.SelectedPersonFaceNo = i + 1;
                        break;
                    }
                }
                this.SelectedPersonName = this.selectedPersonDataViewModel.PersonName;
                this.SelectedRelationshipType = this.selectedPersonDataViewModel.RelationshipType;
                // A default DateTime marks "no birthday"; in that case the three fields keep
                // whatever they held before.
                if (!this.selectedPersonDataViewModel.Birthday.Equals(new DateTime()))
                {
                    this.SelectedBirthday = this.selectedPersonDataViewModel.Birthday;
                }
                this.PersonNameMaxLength = PersonAddOnMain.Settings.PersonSetting.MaxPersonNumberOfCharacters.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public String SelectedThumbnailFilePath
        {
            get { return this.selectedThumbnailFilePath; }
            set
            {
                if (this.selectedThumbnailFilePath == value) { return; }
                this.selectedThumbnailFilePath = value;
                this.OnPropertyChanged("SelectedThumbnailFilePath");
            }
        }

        public ImageSource SelectedThumbnailImage
        {
            get { return this.selectedThumbnailImage; }
            set
            {
                if (this.selectedThumbnailImage != value)
                {
                    this.selectedThumbnailImage = value;
                    this.OnPropertyChanged("SelectedThumbnailImage");
                }
            }
        }

        /// <summary>
        /// Raises no change notification; it reflects the assigned person at the moment it is read.
        /// </summary>
        public Int32 SelectedPersonFaceCount
        {
            get { return this.SelectedPersonDataViewModel.PersonFaceCount; }
        }

        public Int32 SelectedPersonFaceNo
        {
            get { return this.selectedPersonFaceNo; }
            set
            {
                // A new number reloads the path and image from FaceList[number - 1], so valid
                // values run from 1 to the face count.
                if (this.selectedPersonFaceNo == value) { return; }
                this.selectedPersonFaceNo = value;
                this.OnPropertyChanged("SelectedPersonFaceNo");

                if (this.selectedPersonDataViewModel != null)
                {
                    //Face information
                    this.SelectedThumbnailFilePath = this.SelectedPersonDataViewModel.PersonData.FaceList[this.selectedPersonFaceNo - 1].FullPath;
                    this.SelectedThumbnailImage = this.SelectedPersonDataViewModel.PersonData.FaceList[this.selectedPersonFaceNo - 1].Decode();
                }
            }
        }

        public String SelectedPersonName
        {
            get { return this.selectedPersonName; }
            set
            {
                if (this.selectedPersonName == value) { return; }
                this.selectedPersonName = value;
                this.OnPropertyChanged("SelectedPersonName");
            }
        }

        public Int32 SelectedRelationshipType
        {
            get { return this.selectedRelationshipType; }
            set
            {
                if (this.selectedRelationshipType == value) { return; }
                this.selectedRelationshipType = value;
                this.OnPropertyChanged("SelectedRelationshipType");
            }
        }

        public String SelectedBirthdayYear
        {
            get { return this.selectedBirthdayYear; }
            set
            {
                // There is no equality guard, so every assignment raises PropertyChanged,
                // including the reformatting writes from the key-down handlers.
                this.selectedBirthdayYear = value;
                this.OnPropertyChanged("SelectedBirthdayYear");
            }
        }

        public String SelectedBirthdayMonth
        {
            get { return this.selectedBirthdayMonth; }
            set
            {
                this.selectedBirthdayMonth = value;
                this.OnPropertyChanged("SelectedBirthdayMonth");
            }
        }

        public String SelectedBirthdayDay
        {
            get { return this.selectedBirthdayDay; }
            set
            {
                this.selectedBirthdayDay = value;
                this.OnPropertyChanged("SelectedBirthdayDay");
            }
        }

        public DateTime SelectedBirthday
        {
            get
            {
                Int32 year;
                Int32 month;
                Int32 day;
                // All three fields must parse; for example "1990", "4", "" gives the default
                // DateTime, which the rest of the class treats as no birthday.
                if (Int32.TryParse(this.SelectedBirthdayYear, out year)
                && Int32.TryParse(this.SelectedBirthdayMonth, out month)
                && Int32.TryParse(this.SelectedBirthdayDay, out day))
                {
                    // The time is fixed at 23:59:59; "1990", "4", "15" gives 15 April 1990
                    // 23:59:59.
                    return new DateTime(year, month, day, 23, 59, 59);
                }
                return new DateTime();
            }
            set
            {
                // Splits the date into invariant strings without padding: 5 March 2001 gives
                // "2001", "3" and "5".
                var date = value;
                this.SelectedBirthdayYear = date.Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
                this.SelectedBirthdayMonth = date.Month.ToString(System.Globalization.CultureInfo.InvariantCulture);
                this.SelectedBirthdayDay = date.Day.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        //	Name Max Length
        public String PersonNameMaxLength
        {
            get { return this.personNameMaxLength; }
            set
            {
                if (this.personNameMaxLength == value) { return; }
                this.personNameMaxLength = value;
                // Notifies through OnPropertyChangedForThreadSafe, unlike most other properties
                // here, which use OnPropertyChanged.
                OnPropertyChangedForThreadSafe("PersonNameMaxLength");
            }
        }

        public String DialogShowCommand
        {
            get { return this.dialogShowCommand; }
            set
            {
                if (this.dialogShowCommand == value) { return; }
                this.dialogShowCommand = value;
                OnPropertyChangedForThreadSafe("DialogShowCommand");
            }
        }

        public Boolean IsCalendarOpen
        {
            get { return this.isCalendarOpen; }
            set
            {
                if (this.isCalendarOpen == value) { return; }
                this.isCalendarOpen = value;
                this.OnPropertyChanged("IsCalendarOpen");
            }
        }

        public DateTime SelectedCalendarBirthday
        {
            get { return this.selectedCalendarBirthday; }
            set
            {
                // Only the notification is guarded; the steps below always run, so choosing the
                // same date again still closes the calendar, rewrites the fields and sets
                // isRegister.
                if (this.selectedCalendarBirthday != value)
                {
                    this.selectedCalendarBirthday = value;
                    this.OnPropertyChanged("SelectedCalendarBirthday");
                }

                // Close the calendar
                this.IsCalendarOpen = false;

                // Set the date in the UI. All three fields are filled, so saving is allowed again.
                this.SelectedBirthday = this.selectedCalendarBirthday;
                isRegister = true;
            }
        }

        public ObservableCollection<ComboBoxItem> RelationshipComboBoxItems
        {
            get { return this.relationshipComboBoxItems; }
            set
            {
                if (this.relationshipComboBoxItems == value) { return; }
                this.relationshipComboBoxItems = value;
                this.OnPropertyChanged("RelationshipComboBoxItems");
            }
        }



        #region Command

        public event EventHandler RegisterExecuted;

        public ProfileDialogViewModel()
        {
            this.IsCalendarOpen = false;
        }

        private ICommand showCalendarCommand;
        public ICommand ShowCalendarCommand
        {
            get
            {
                // Created on first read and cached, so every binding sees the same command
                // instance; the other commands follow the same pattern.
                if (this.showCalendarCommand == null)
                {
                    this.showCalendarCommand = new DelegateCommand(ShowCalendar);
                }
                return this.showCalendarCommand;
            }
        }

        private void ShowCalendar()
        {
            // If currently open, close the calendar
            if (!this.IsCalendarOpen)
            {
                // Seeding goes through SelectedCalendarBirthday, whose setter also closes the
                // calendar and writes the date into the three fields; with no birthday set,
                // opening therefore fills the fields with today's date, and the toggle below then
                // opens the calendar.
                if (SelectedBirthday.Equals(new DateTime()))
                {
                    this.SelectedCalendarBirthday = DateTime.Now;
                }
                else
                {
                    this.SelectedCalendarBirthday = this.SelectedBirthday;
                }
            }
            // Flip the calendar
            this.IsCalendarOpen = !this.IsCalendarOpen;
        }

        private ICommand registerRelayCommand;
        public ICommand RegisterRelayCommand
        {
            get
            {
                if (this.registerRelayCommand == null)
                {
                    // RegisterCommandCanExecute rereads the name and isRegister each time the
                    // command is queried.
                    this.registerRelayCommand = new RelayCommand(RegisterCommandExecute, RegisterCommandCanExecute);
                }

                return this.registerRelayCommand;
            }

        }

        private void RegisterCommandExecute(Object param)
        {
            if (this.RegisterExecuted != null)
            {
                // Subscribers run before Close is called, while the edited properties still hold
                // the dialog's values.
                this.RegisterExecuted(this, new EventArgs());
            }
            this.Close();
        }

        private Boolean RegisterCommandCanExecute(Object param)
        {
            // Both the name result code and the birthday flag must pass; a valid name with only
            // the year filled in gives false.
            var r = CommonBusinessProcess.ValidateAddOnCommonName(this.SelectedPersonName);
            if (!VAResultCode.IsSuccess(r) || !isRegister)
            {
                return false;
            }
            return true;
        }



        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (this.cancelCommand == null)
                {
                    this.cancelCommand = new DelegateCommand(CancelCommandExecute);
                }

                return this.cancelCommand;
            }

        }

        private void CancelCommandExecute()
        {
            // Cancelling only closes; RegisterExecuted is not raised.
            this.Close();
        }


        #region KeyDown Event

        private ICommand _yearKeyDownCommand;

        protected void YearTextBoxKeyDown(object param)
        {
            // Input is not completed when user is naming with the date of birth is not provided.
            var textData = param as IDataObject;
            // The parameter must be an IDataObject carrying the text under "textValue"; anything
            // else returns without touching isRegister.
            if (textData == null)
            {
                return;
            }
            var pasteText = textData.GetData("textValue") as String;
            // Cleared before any change so that an incomplete birthday blocks registering until
            // the check at the end restores it.
            isRegister = false;

            if (String.IsNullOrWhiteSpace(pasteText))
            {
                this.SelectedBirthdayYear = String.Empty;
            }
            else
            {
                Int32 year;
                // Text that is not a number leaves the year field unchanged, though the check at
                // the end still runs.
                if (Int32.TryParse(pasteText, out year))
                {
                    // Clamped to the DateTime year range of 1 to 9999, so "0" becomes 1 and
                    // "12345" becomes 9999.
                    if (year < DateTime.MinValue.Year)
                    {
                        year = DateTime.MinValue.Year;
                    }
                    else if (year > DateTime.MaxValue.Year)
                    {
                        year = DateTime.MaxValue.Year;
                    }

                    this.SelectedBirthdayYear = year.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    Int32 month;
                    Int32 day;
                    if (Int32.TryParse(this.SelectedBirthdayMonth, out month))
                    {
                        // Rewriting the month normalizes its text, for example "04" becomes "4".
                        this.SelectedBirthdayMonth = month.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        if (Int32.TryParse(this.SelectedBirthdayDay, out day))
                        {
                            // The day is kept within 1 and the length of the month for the new
                            // year. For example, year 2023 with month 2 and day 29 gives 28.
                            var maxDays = DateTime.DaysInMonth(year, month);
                            if (day < DateTime.MinValue.Day)
                            {
                                day = DateTime.MinValue.Day;
                            }
                            else if (day > maxDays)
                            {
                                day = maxDays;
                            }
                            this.SelectedBirthdayDay = day.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            // isRegister is restored only when all three fields are filled and the typed text is
            // not blank, or when all three are empty; year "1990" with month and day empty leaves
            // it false.
            if (((!String.IsNullOrEmpty(this.SelectedBirthdayYear))
            && (!String.IsNullOrEmpty(this.SelectedBirthdayMonth))
            && (!String.IsNullOrEmpty(this.SelectedBirthdayDay))
            && (!String.IsNullOrWhiteSpace(pasteText)))
            || ((String.IsNullOrEmpty(this.SelectedBirthdayYear))
            && (String.IsNullOrEmpty(this.SelectedBirthdayMonth))
            && (String.IsNullOrEmpty(this.SelectedBirthdayDay))))
            {
                isRegister = true;
            }
        }

        protected void MonthTextBoxKeyDown(object param)
        {
            // Input is not completed when user is naming with the date of birth is not provided.
            var textData = param as IDataObject;
            if (textData == null)
            {
                return;
            }
            var pasteText = textData.GetData("textValue") as String;
            isRegister = false;
            // Blank text empties the month field; the rest mirrors the year handler with the month
            // as the edited field.
            if (String.IsNullOrWhiteSpace(pasteText))
            {
                this.SelectedBirthdayMonth = String.Empty;
            }
            else
            {
                Int32 month;
                if (Int32.TryParse(pasteText, out month))
                {
                    // Clamped to 1 to 12, so "0" becomes 1 and "13" becomes 12.
                    if (month < DateTime.MinValue.Month)
                    {
                        month = DateTime.MinValue.Month;
                    }
                    else if (month > DateTime.MaxValue.Month)
                    {
                        month = DateTime.MaxValue.Month;
                    }

                    this.SelectedBirthdayMonth = month.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    Int32 year;
                    Int32 day;
                    if (Int32.TryParse(this.SelectedBirthdayYear, out year))
                    {
                        // The year is parsed and rewritten so its text is normalized and usable
                        // for the day limit below.
                        this.SelectedBirthdayYear = year.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        if (Int32.TryParse(this.SelectedBirthdayDay, out day))
                        {
                            // The day is kept within 1 and the length of the month for the new
                            // month. For example, month 4 with day 31 gives 30.
                            var maxDays = DateTime.DaysInMonth(year, month);
                            if (day < DateTime.MinValue.Day)
                            {
                                day = DateTime.MinValue.Day;
                            }
                            else if (day > maxDays)
                            {
                                day = maxDays;
                            }
                            this.SelectedBirthdayDay = day.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            // The same completion rule as the year handler: all fields filled with non-blank
            // input, or all empty.
            if (((!String.IsNullOrEmpty(this.SelectedBirthdayYear))
            && (!String.IsNullOrEmpty(this.SelectedBirthdayMonth))
            && (!String.IsNullOrEmpty(this.SelectedBirthdayDay))
            && (!String.IsNullOrWhiteSpace(pasteText)))
            || ((String.IsNullOrEmpty(this.SelectedBirthdayYear))
            && (String.IsNullOrEmpty(this.SelectedBirthdayMonth))
            && (String.IsNullOrEmpty(this.SelectedBirthdayDay))))
            {
                isRegister = true;
            }
        }

        protected void DayTextBoxKeyDown(object param)
        {
            // Input is not completed when user is naming with the date of birth is not provided.
            var textData = param as IDataObject;
            if (textData == null)
            {
                return;
            }
            var pasteText = textData.GetData("textValue") as String;
            isRegister = false;

            if (String.IsNullOrWhiteSpace(pasteText))
            {
                this.SelectedBirthdayDay = String.Empty;
            }
            else
            {
                Int32 day;
                if (Int32.TryParse(pasteText, out day))
                {
                    // The day is stored as typed first and clamped only when the year and month
                    // both parse, so with no month "40" stays "40" until a later year or month
                    // edit clamps it.
                    this.SelectedBirthdayDay = day.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    Int32 year;
                    Int32 month;
                    if (Int32.TryParse(this.SelectedBirthdayYear, out year) && Int32.TryParse(this.SelectedBirthdayMonth, out month))
                    {
                        // The upper limit depends on both year and month, for example 2024 and 2
                        // give 29, so "31" becomes "29"; values below 1 become 1.
                        var maxDays = DateTime.DaysInMonth(year, month);

                        if (day < DateTime.MinValue.Day)
                        {
                            day = DateTime.MinValue.Day;
                        }
                        else if (day > maxDays)
                        {
                            day = maxDays;
                        }
                        this.SelectedBirthdayDay = day.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            // The same completion rule again, checked after the day field has been updated.
            if (((!String.IsNullOrEmpty(this.SelectedBirthdayYear))
            && (!String.IsNullOrEmpty(this.SelectedBirthdayMonth))
            && (!String.IsNullOrEmpty(this.SelectedBirthdayDay))
            && (!String.IsNullOrWhiteSpace(pasteText)))
            || ((String.IsNullOrEmpty(this.SelectedBirthdayYear))
            && (String.IsNullOrEmpty(this.SelectedBirthdayMonth))
            && (String.IsNullOrEmpty(this.SelectedBirthdayDay))))
            {
                isRegister = true;
            }
        }

        public ICommand YearKeyDownCommand
        {
            get
            {
                if (this._yearKeyDownCommand == null)
                {
                    // Wraps YearTextBoxKeyDown so the view passes the typed text as the command
                    // parameter, which must be an IDataObject to have any effect.
                    this._yearKeyDownCommand = new DelegateCommand<object>(YearTextBoxKeyDown);
                }
                return this._yearKeyDownCommand;
            }
        }

        private ICommand _monthKeyDownCommand;

        public ICommand MonthKeyDownCommand
        {
            get
            {
                if (this._monthKeyDownCommand == null)
                {
                    this._monthKeyDownCommand = new DelegateCommand<object>(MonthTextBoxKeyDown);
                }
                return this._monthKeyDownCommand;
            }
        }

        private ICommand _dayKeyDownCommand;

        public ICommand DayKeyDownCommand
        {
            get
            {
                if (this._dayKeyDownCommand == null)
                {
                    this._dayKeyDownCommand = new DelegateCommand<object>(DayTextBoxKeyDown);
                }

                return this._dayKeyDownCommand;
            }
        }
        #endregion

        #endregion
    }
}
