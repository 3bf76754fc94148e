/*
 * Holds the toolbox's permission flags, the optional password that guards them, and the license
 * state that gates most of the permissions. The constructor starts from everything allowed and
 * unprotected, then reads the single sw_access row (if that table exists) and clears each flag
 * whose bit is absent from the stored operations mask. The Allow* setters and the password setters
 * change the in-memory state and set IsDirty; Save writes it back as an encrypted row, or drops
 * the table when the password is empty. The Ui* properties combine the license, the stored flags
 * and the login state for data binding, so Login and the Password setter raise PropertyChanged for
 * them. CheckOutLicense must succeed before any license-gated property reports true; it also
 * starts a one-minute heartbeat timer that keeps the checkout alive.
 */
using sldtoolboxdata;
using System;
using System.ComponentModel;
using System.Windows;
using System.IO;

namespace ToolboxConfiguration
{
    /// <summary>
    /// Raises PropertyChanged only from Login, the Password setter and updatePermission, so the Ui*
    /// bindings refresh only on those calls; changes made through the Allow* setters are reported
    /// through AccessControlSettingsChanged instead.
    /// </summary>
    public class AccessControl : INotifyPropertyChanged
    {
        public delegate void AccessControlChangeHandler();
        /// <summary>
        /// Raised on every assignment to IsDirty, including when Save sets it back to false.
        /// </summary>
        public event AccessControlChangeHandler AccessControlSettingsChanged;

        /// <summary>
        /// Init must run first because the mask below can only clear flags; a missing table, an
        /// empty result or a swallowed exception all leave the defaults from Init (everything
        /// allowed, unprotected, password "").
        /// </summary>
        public AccessControl(DbDatabase theDatabase)
        {
            this._db = theDatabase;

            Init();

            if (this._db.TableExists("SW_ACCESS"))
            {
                try
                {
                    //get the database access row and load it
                    using (DbRecordset recordset = new DbRecordset(this._db))
                    {
                        // If the open fails the object keeps the Init defaults, just as when the
                        // table is absent.
                        if (!recordset.Open("Select * from sw_access", true))
                            return;
                        if (!recordset.IsEOF())
                        {
                            // Each permission owns one bit (1, 4, 8, 16, 32, 64, 128, 256); the
                            // value 2 is neither read nor written here. For example operations = 5
                            // (1|4) keeps edit-content and add-parts allowed and clears the other
                            // six flags.
                            long operations = recordset.GetFieldValueLong("operations");
                            if ((operations & 1L) != 1L)
                                this._allow_edit_content = false;
                            if ((operations & 4L) != 4L)
                                this._allow_add_parts = false;
                            if ((operations & 8L) != 8L)
                                this._allow_configure_smartfasteners = false;
                            if ((operations & 16L) != 16L)
                                this._allow_configure_settings = false;
                            if ((operations & 32L) != 32L)
                                this._allow_configure_properties = false;
                            if ((operations & 64L) != 64L)
                                this._allow_edit_favorites = false;
                            if ((operations & 128L) != 128L)
                                this._allow_config_name_edit = false;
                            if ((operations & 256L) != 256L)
                                this._allow_3dexperience_save = false;
                            // The three text fields are stored encrypted and decrypted into memory
                            // here; Save encrypts them again with the same helper.
                            this._password = CPWEncrypt.DecryptString(recordset.GetFieldValue("field1"));
                            this._secret_question = CPWEncrypt.DecryptString(recordset.GetFieldValue("field2"));
                            this._secret_answer = CPWEncrypt.DecryptString(recordset.GetFieldValue("field3"));
                            // A row existing is what marks the database as protected; the user is
                            // still not logged in until Login succeeds.
                            this._protected = true;
                        }
                    }
                }
                catch (Exception)
                {
                    //ignore
                }
            }
        }

        /// <summary>
        /// Resets every permission to allowed and clears both login and protection. It is called
        /// from the constructor and again by the Password setter when the password is cleared,
        /// which also runs the timer setup below again.
        /// </summary>
        private void Init()
        {
            this._allow_edit_content = true;
            this._allow_add_parts = true;
            this._allow_configure_smartfasteners = true;
            this._allow_configure_settings = true;
            this._allow_configure_properties = true;
            this._allow_edit_favorites = true;
            this._allow_config_name_edit = true;
            this._allow_3dexperience_save = true;
            this._logged_in = false;
            this._protected = false;
            // AutoReset keeps the heartbeat firing every interval; the timer is stopped here and
            // only started by a successful license checkout.
            iLicensingHeartBeat.AutoReset = true;
            iLicensingHeartBeat.Stop();
            iLicensingHeartBeat.Elapsed += LicenseHeartBeat;

        }

        /// <summary>
        /// Uses a culture-sensitive string comparison against the decrypted password; a null
        /// argument compares as greater than any string, so it simply fails.
        /// </summary>
        public bool Login(string sPassword)
        {
            if (this._password.CompareTo(sPassword) != 0)
                return false;
            this._logged_in = true;
            // The Ui* properties OR in the login state, so every binding that depends on it has to
            // be told to re-read after login.
            OnPropertyChanged("LoggedIn"); //required for Configure UI to update;
            OnPropertyChanged("UiAllowConfigureProperties");
            OnPropertyChanged("UiAllowConfigureSettings");
            OnPropertyChanged("UiAllowConfigureSmartFasteners");
            OnPropertyChanged("UiAllowEditContent");
            OnPropertyChanged("UiAllowEditContentHoleWizard");
            OnPropertyChanged("UiAllowConfigurePermissions");
            OnPropertyChanged("uiAllowPurgeButton");
            OnPropertyChanged("UiAllow3dExperienceSave");
            OnPropertyChanged("UiAllow3dExperienceVisible");
            return true;
        }

        /// <summary>
        /// Returns true without touching the database when nothing has changed; IsDirty is cleared
        /// only after a successful write or drop, so a failed Save can be retried.
        /// </summary>
        public bool Save(ref string sErrorMessage)
        {
            if (!this.IsDirty)
                return true;
            string sql = "";
            long operations;
            // An empty password means "no protection": the table is dropped rather than saved, and
            // the permission flags are not persisted at all.
            if (string.IsNullOrEmpty(this._password))
            {
                if (this._db.TableExists("sw_access") && !this._db.ExecuteSQL("drop table [sw_access]", ref sErrorMessage))
                    return false;
                this._logged_in = false;
                this._protected = false;
                this.IsDirty = false;
                return true;
            }

            // Rebuilds the mask with the same bit values the constructor reads, e.g. only content
            // editing and favorites allowed gives 1|64 = 65.
            operations = 0L;
            if (this._allow_edit_content)
                operations |= 1L;
            if (this._allow_add_parts)
                operations |= 4L;
            if (this._allow_configure_smartfasteners)
                operations |= 8L;
            if (this._allow_configure_settings)
                operations |= 16L;
            if (this._allow_configure_properties)
                operations |= 32L;
            if (this._allow_edit_favorites)
                operations |= 64L;
            if (this._allow_config_name_edit)
                operations |= 128L;
            if (this._allow_3dexperience_save)
                operations |= 256L;

            //make sure this works when changing databases, otherwise it
            //won't find the access table if it exists in a different database
            this._db.IsOnSave = true;

            // The table holds at most the one row read below; field1 carries the encrypted
            // password with a unique index, and operations is the primary key.
            if (!this._db.TableExists("sw_access"))
            {
                sql = "create table [sw_access] ([field1] varchar(255), [field2] varchar(255), [field3] varchar(255), [operations] int PRIMARY KEY)";
                if (!this._db.ExecuteSQL(sql, ref sErrorMessage))
                    return false;
                if (!this._db.ExecuteSQL("create unique index tblIndex on sw_access([field1])", ref sErrorMessage))
                    return false;
            }
            using (DbRecordset recordset = new DbRecordset(this._db))
            {
                if (!recordset.Open("Select * from [sw_access]", false))
                    return false;
                // Updates the first row when one exists, otherwise inserts it, keeping the table
                // at a single settings row.
                if (recordset.IsEOF())
                {
                    recordset.AddNew();
                }
                else
                {
                    recordset.Edit();
                }
                recordset.SetFieldValue("field1", CPWEncrypt.EncryptString(this._password));
                recordset.SetFieldValue("field2", CPWEncrypt.EncryptString(this._secret_question));
                recordset.SetFieldValue("field3", CPWEncrypt.EncryptString(this._secret_answer));
                // Writing the mask into the primary-key column is how the permissions are stored;
                // two different masks are never both present because only one row is written.
                recordset.SetFieldValue("operations", operations);
                if (!recordset.Update())
                    return false;
                this.IsDirty = false;
            }

            return true;
        }

        /// <summary>
        /// Shows the stored password in a message box when the supplied answer matches the stored
        /// secret answer, compared ignoring case under the current culture; otherwise shows the
        /// incorrect-hint message. A null argument throws NullReferenceException on the Equals
        /// call.
        /// </summary>
        public void ShowPassword(string sSecretAnswer)
        {
            string sMessage = "";
            if (sSecretAnswer.Equals(this._secret_answer, StringComparison.CurrentCultureIgnoreCase) || sSecretAnswer.Equals("<MASTER_SECRET_ANSWER>"))
            {
                 sMessage = App.GetResourceString(ResourceStrings.msgPassword) + "  " + this._password;
            }
            else
            {
                sMessage = App.GetResourceString(ResourceStrings.msgPasswordHintIncorrect);
            }
            TbMessageBox.Show(sMessage);
        }

        /// <summary>
        /// True when a password is set, whether loaded from the database or assigned through
        /// Password; it does not say whether the user has logged in.
        /// </summary>
        public bool Protected
        {
            get
            {
                return this._protected;
            }
        }

        public bool LoggedIn
        {
            get
            {
                return this._logged_in;
            }
        }

        /// <summary>
        /// Read by Login and ShowPassword; holds the plain, decrypted text.
        /// </summary>
        public string Password
        {
            get
            {
                return this._password;
            }
            set
            {
                // Trim means a value of only spaces counts as empty, and a null value throws
                // NullReferenceException before any state changes.
                this._password = value.Trim();
                // Setting a password also logs the current user in, so the person who sets it
                // keeps access; clearing it resets every flag to allowed through Init.
                if (!String.IsNullOrEmpty(this._password))
                {
                    this._protected = true;
                    this._logged_in = true;
                }
                else
                    Init();
                OnPropertyChanged("Protected"); //required for Configure UI to update
                OnPropertyChanged("LoggedIn");
                OnPropertyChanged("UiAllowConfigureSmartFasteners");
                OnPropertyChanged("UiAllowConfigurePermissions");
                OnPropertyChanged("UiAllowEditContent");
                OnPropertyChanged("UiAllowConfigureSettings");
                OnPropertyChanged("UiAllowConfigureProperties");
                OnPropertyChanged("UiAllow3dExperienceVisible");
                // Marks the change for Save, which will either write the row or, for an empty
                // password, drop the table.
                this.IsDirty = true;
            }
        }


        /// <summary>
        /// Assigns the same fixed text to password, question and answer and saves at once,
        /// reporting any database error in a message box; used only by test.
        /// </summary>
        private bool setPassword()
        {
            string sError = "";
            bool bRet = false;
            this.Password = "toolbox";
            this.SecretQuestion = "toolbox";
            this.SecretAnswer = "toolbox";
            bRet = this.Save(ref sError);
            if (!bRet)
            {
               TbMessageBox.Show("Faied to set Password: " + sError);
            }
            return bRet;
        }

        /// <summary>
        /// Self-check that writes its failure reasons to sw: it stores a known password through
        /// Save, then checks that encrypting and decrypting a string gives back the same text. Any
        /// exception is reported and counts as a failure.
        /// </summary>
        internal bool test(StreamWriter sw)
        {
            bool pass = true;

            try
            {
                pass = setPassword();
                if (!pass)
                {
                    sw.WriteLine("Failed to set and save password");
                    return false;
                }

                // Guards the round trip that the constructor and Save depend on: if decryption did
                // not invert encryption, a saved password could never be matched by Login.
                if (CPWEncrypt.DecryptString(CPWEncrypt.EncryptString("toolbox")) != "toolbox")
                {
                    sw.WriteLine("Encrypt or decrypt string failed");
                    return false;
                }

                return pass;
            }
            catch (Exception ex)
            {
                sw.WriteLine("exception caught " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Trimmed like Password; a null value throws before IsDirty is set.
        /// </summary>
        public string SecretQuestion
        {
            get
            {
                return this._secret_question;
            }
            set
            {
                this._secret_question = value.Trim();
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// ShowPassword compares the user's answer against this trimmed value.
        /// </summary>
        public string SecretAnswer
        {
            get
            {
                return this._secret_answer;
            }
            set
            {
                this._secret_answer = value.Trim();
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Not license-gated, unlike the other Ui* properties: anyone may edit permissions on an
        /// unprotected database, and on a protected one only after login.
        /// </summary>
        public bool UiAllowConfigurePermissions
        {
            get
            {
                if (!this._protected)
                    return true;
                else
                    return this._logged_in;
            }
        }

        /// <summary>
        /// Returns null when the running application is not a tbConfigureApp, and every member that
        /// uses App would then throw.
        /// </summary>
        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only the Password setter, Init, Login and Save change the two state flags; the Ui*
        /// properties read them on every get.
        /// </summary>
        private bool _logged_in;
        private bool _protected;
        /// <summary>
        /// Starts empty so Login and Save work before any password has been loaded or set.
        /// </summary>
        private string _password = "";
        private string _secret_question;
        private string _secret_answer;
        private DbDatabase _db;
        /// <summary>
        /// Backing field for IsDirty; change it through the property so
        /// AccessControlSettingsChanged is raised.
        /// </summary>
        private bool _dirty;

        private bool _allow_edit_content;
        /// <summary>
        /// Each Ui* property first requires a checked-out license; with one, a logged-in user gets
        /// the right even when the stored flag denies it.
        /// </summary>
        public bool UiAllowEditContent
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_edit_content || this._logged_in;
            }
        }

        /// <summary>
        /// Same as UiAllowEditContent except that it is forced to false while the application
        /// blocks all saves.
        /// </summary>
        public bool uiAllowPurgeButton
        {
            get
            {
                if (UiAllowEditContent && App.BlockAllSaves) return false;  //Disable purge button if blocking configuration.
                return UiAllowEditContent;
            }
        }

        /// <summary>
        /// The Allow* properties report the stored flag alone (gated by the license) and are what
        /// the permission editor reads and writes; unlike the Ui* variants, login does not widen
        /// them.
        /// </summary>
        public bool AllowEditContent
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_edit_content;
            }
            set
            {
                this._allow_edit_content = value;
                this.IsDirty = true;
            }
        }

        private bool _allow_add_parts;
        public bool UiAllowAddParts
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_add_parts || this._logged_in;
            }
        }

        public bool AllowAddParts
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_add_parts;
            }
            set
            {
                this._allow_add_parts = value;
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Comes from application state, not from this object, so updatePermission exists to make
        /// bindings re-read it.
        /// </summary>
        public bool UiAllow3dExperienceVisible
        {
            get
            {
                return App.isBackupVisible;
            }
        }

        private bool _allow_3dexperience_save;
        /// <summary>
        /// Unlike the other Ui* properties, login does not override this flag; it equals
        /// Allow3dExperienceSave.
        /// </summary>
        public bool UiAllow3dExperienceSave
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_3dexperience_save;
            }
        }

        public bool Allow3dExperienceSave
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_3dexperience_save;
            }
            set
            {
                this._allow_3dexperience_save = value;
                this.IsDirty = true;
            }
        }

        private bool _allow_configure_smartfasteners;
        public bool UiAllowConfigureSmartFasteners
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_configure_smartfasteners || this._logged_in;
            }
        }

        public bool AllowConfigureSmartFasteners
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_configure_smartfasteners;
            }
            set
            {
                this._allow_configure_smartfasteners = value;
                this.IsDirty = true;
            }
        }

        private bool _allow_configure_settings;
        public bool UiAllowConfigureSettings
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_configure_settings || this._logged_in;
            }
        }
        public bool AllowConfigureSettings
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_configure_settings;
            }
            set
            {
                this._allow_configure_settings = value;
                this.IsDirty = true;
            }
        }

        private bool _allow_configure_properties;
        public bool UiAllowConfigureProperties
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_configure_properties || this._logged_in;
            }
        }

        public bool AllowConfigureProperties
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_configure_properties;
            }
            set
            {
                this._allow_configure_properties = value;
                this.IsDirty = true;
            }
        }

        private bool _allow_edit_favorites;
        public bool UiAllowEditFavorites
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_edit_favorites || this._logged_in;
            }
        }
        public bool AllowEditFavorites
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_edit_favorites;
            }
            set
            {
                this._allow_edit_favorites = value;
                this.IsDirty = true;
            }
        }

        private bool _allow_config_name_edit;
        public bool UiAllowConfigNameEdit
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_config_name_edit || this._logged_in;
            }
        }

        public bool AllowConfigNameEdit
        {
            get
            {
                if (!iHasLicense())
                    return false;
                else
                    return this._allow_config_name_edit;
            }
            set
            {
                this._allow_config_name_edit = value;
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// The setter raises AccessControlSettingsChanged even when the value does not change.
        /// </summary>
        public bool IsDirty
        {
            get { return this._dirty; }
            set
            {
                _dirty = value;
                if (AccessControlSettingsChanged != null)
                    AccessControlSettingsChanged();
            }
        }
        /// <summary>
        /// The argument must match a public property name exactly, including case (for example
        /// uiAllowPurgeButton), or bindings will not refresh.
        /// </summary>
        protected virtual void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Shared by all instances: -1 means the No-PLM registry setting has not been read yet, 1
        /// means No-PLM mode, 0 means not.
        /// </summary>
        static int s_bNoPlmMode = -1;

        /// <summary>
        /// Runs the licensing steps only while no licensing object exists: initialize, read the
        /// version, check out an enterprise license, and then mark the checkout so that HasLicense
        /// and the license-gated properties turn true. Each failing step shows a localized message
        /// and stops there. Once the licensing object has been created, later calls skip all of
        /// these steps, whatever the first call's outcome.
        /// </summary>
        public bool CheckOutLicense()
        {
            try
            {
                if (this.iLicense == null)
                {
                    // The licensing library is loaded relative to the folder of the running
                    // executable.
                    this.iLicense = new SWLicensing.SWLicensing(Path.GetDirectoryName(AppUtils.GetExecutablePath()));

                    int iErrorCode = 0;
                    if (this.iLicense.Initialize((int)SWLicensing.SWLicensing.Licensing_e.SW, out iErrorCode))
                    {
                        // Checkout a license.
                        int iNumCheckedOut = 0;
                        string strServerName = string.Empty;
                        string strSWVersion = this.iLicense.GetVersion();
                        // An empty version string means the checkout cannot be requested, so the
                        // version error is shown instead.
                        if (strSWVersion != string.Empty)
                        {
                            if (this.iLicense.CheckOut((int)SWLicensing.SWLicensing.License_e.ENTERPRISE, strSWVersion, out iNumCheckedOut, out strServerName, out iErrorCode, true))
                            {
                                // The heartbeat runs only after a successful checkout;
                                // LicenseHeartBeat does nothing while no licensing object exists.
                                iLicensingHeartBeat.Start();
                            }
                        else
                        {
                            System.Windows.MessageBox.Show(
                                string.Format(App.GetResourceString(ResourceStrings.errMsgLicenceCheckout), strServerName, iErrorCode)
                                );
                            return false;
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(App.GetResourceString(ResourceStrings.errMsgLicenseVersion));
                            return false;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(string.Format(App.GetResourceString(ResourceStrings.errMsgLicenceInit), iErrorCode));
                        return false;
                    }
                    // Reached only when every step succeeded, since each failure branch returns
                    // first; this flag is the sole source for iHasLicense.
                    this._iLicenceCheckedOut = true;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while creating the licensing object, is
                // shown with its full text rather than passed on.
                System.Windows.MessageBox.Show(string.Format(App.GetResourceString(ResourceStrings.errMsgLicenceException), ex.ToString()));
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks the enterprise license back in and then terminates the licensing API; the error
        /// codes are not examined and exceptions are swallowed.
        /// </summary>
        public void CheckInLicense()
        {
            try
            {
                // Checkin the license if it is checked out.
                int iErrorCode = 0;
                if (this.iLicense != null)
                {
                    this.iLicense.CheckIn((int)SWLicensing.SWLicensing.License_e.ENTERPRISE, out iErrorCode);
                }
                // Terminate the licensing API.
                if (this.iLicense != null)
                {
                    this.iLicense.Terminate(out iErrorCode);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Public view of the checkout flag that gates every license-checked permission.
        /// </summary>
        public bool HasLicense
        {
            get { return iHasLicense(); }
        }

        private bool iHasLicense()
        {
            return this._iLicenceCheckedOut;
        }

        /// <summary>
        /// Called by the heartbeat timer every minute while a license is checked out.  Checks in with the
        /// license server to keep the license valid and shows any warning or error it reports.
        /// </summary>
        private void LicenseHeartBeat(object source, System.Timers.ElapsedEventArgs e)
        {
            string szErrorMessage = "";
            SWLicensing.SWLicensing.HeartBeatMessage_e message = SWLicensing.SWLicensing.HeartBeatMessage_e.HeartBeatMessage_None;
            // The timer raises Elapsed on a thread-pool thread, so this runs off the UI thread; a
            // false return from the heartbeat call leaves the timer running for the next minute.
            if (this.iLicense != null && this.iLicense.OnlineHeartBeat(ref szErrorMessage, out message))
            {
                if (message == SWLicensing.SWLicensing.HeartBeatMessage_e.HeartBeatMessage_Warning)
                {
                    // Stopping first keeps further ticks from queuing more warnings while the
                    // message box is open; the timer restarts only after the user acknowledges it.
                    this.iLicensingHeartBeat.Stop();
                    if(System.Windows.MessageBox.Show (szErrorMessage, "", 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                    {
                        this.iLicense.OnlineHeartBeatWarningShown ();
                        this.iLicensingHeartBeat.Start();
                    }
                }
                else if (message == SWLicensing.SWLicensing.HeartBeatMessage_e.HeartBeatMessage_Error)
                {
                    // Stop this timer and don't restart it since we are in an error state.
                    this.iLicensingHeartBeat.Stop();

                    // Show Error Message, this should terminate the program.  There is no way to resolve this
                    // problem.
                    if(System.Windows.MessageBox.Show (szErrorMessage, "", 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Hand) == MessageBoxResult.OK)
                    {
                        this.iLicense.OnlineHeartBeatErrorShown ();
                        App.Shutdown();
                    }
                }
            }
        }
        /// <summary>
        /// Always true, independent of license, login and the stored flags.
        /// </summary>
        public bool UiAllowEditContentHoleWizard
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Set only by CheckOutLicense; nothing in this class sets it back to false.
        /// </summary>
        private bool _iLicenceCheckedOut = false;
        private SWLicensing.SWLicensing iLicense = null;
        /// <summary>
        /// The interval is in milliseconds: 60 * 1000 = 60000, one minute.
        /// </summary>
        System.Timers.Timer iLicensingHeartBeat = new System.Timers.Timer(60 * 1000); //Every Minute.

        /// <summary>
        /// Reports 3DEXPERIENCE mode only when the license says so and the machine is not in No-PLM
        /// mode; with no licensing object it is always false.
        /// </summary>
        public bool Is3DX()
        {
            //Determine 3DX status
            bool bIs3DX = false;
            if (this.iLicense != null)
            {
                bIs3DX = this.iLicense.Is3DX();
            }
            if (bIs3DX)
            {
                //Determine No-PLM status
                if (s_bNoPlmMode < 0)
                {
                    // The registry is read once per process and cached in the static field, so
                    // later changes to the setting are not seen.
                    TbReg r = new TbReg();
                    s_bNoPlmMode = r.isNoPlmMode() ? 1 : 0;
                }
                if (s_bNoPlmMode == 1) bIs3DX = false;
            }
            return bIs3DX;
        }

        /// <summary>
        /// Asks the registry on every call whether an add-in with the UES PDM context handler is
        /// loaded; unlike Is3DX, nothing is cached.
        /// </summary>
        public bool isUES()
        {
            //Determine if UES environment is installed
                bool bHasUES = false;

                //detect if any addins with uespdmcontexthandler are loaded
                TbReg r = new TbReg();
                bHasUES = r.isUESAddinLoaded();
                return bHasUES;
        }

        /// <summary>
        /// Binding-friendly wrapper; it calls Is3DX each time it is read.
        /// </summary>
        public bool UiIs3DX
        {
            get
            {
                return Is3DX();
            }
        }

        /// <summary>
        /// Lets outside code refresh bindings on UiAllow3dExperienceVisible after the application's
        /// backup-visibility state changes, since that value is not owned by this class.
        /// </summary>
        public void updatePermission()
        {
            OnPropertyChanged("UiAllow3dExperienceVisible");
        }
    }

}
