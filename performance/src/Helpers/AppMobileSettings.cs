/*
 * Keeps the app's user, login, notification and performance values in the device's local settings
 * store through Plugin.Settings, so they survive restarts. Each typed static property pairs a
 * private key string with a default and maps its getter to GetValueOrDefault and its setter to
 * AddOrUpdateValue, with no cache in between. The public key constants and the name-based Get/Set
 * helpers at the end cover values that have no typed property, with the caller supplying the key
 * text. There is no call order to follow: any member can be read or written at any time, and an
 * unwritten key yields its declared default.
 */
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace performance.Helpers
{
    /// <summary>
    /// Static access point for values kept in the device's local settings between sessions. Every
    /// property reads and writes straight through to the store, so nothing is cached in memory.
    /// </summary>
    public class AppMobileSettings
    {
        #region PLATFORM SETTINGS

        /// <summary>
        /// PLATFORM SETTINGS
        /// </summary>

        public const string UrlPicture = "UrlPicture";
        /// <summary>
        /// These public constants hold key text only, and no typed property in this class reads
        /// them. They can be passed to the name-based helpers at the end of the class, which use
        /// the text verbatim, so the stored key is the quoted value and not the constant's
        /// identifier.
        /// </summary>
        public const string IsFacebookLoginIn = "IsFacebbokLoginIn";
        /// <summary>
        /// The name-based helpers offer only string, bool and int, so a date under this key goes in
        /// as text or as a number. Reading it back must use the same helper type that wrote it.
        /// </summary>
        public const string LoginDate = "LoginDate";
        public const string TokenUpdateTime = "TokenUpdateTime";
        /// <summary>
        /// The key "IdUser" is separate from the "UserID" key behind the UserID property. A value
        /// written under one is not visible through the other.
        /// </summary>
        public const string IdUser = "IdUser";
        /// <summary>
        /// The constant is named Casa but its key text is "UserCasa". Passing the literal "Casa" to
        /// GetProperty would look up a different, empty key.
        /// </summary>
        public const string Casa = "UserCasa";
        public const string UserBarCode = "UserBarCode";
        /// <summary>
        /// "Email" and the UserEmail property's "UserEmail" are two keys. For example,
        /// SetProperty(Email, x) leaves UserEmail returning whatever was stored before.
        /// </summary>
        public const string Email = "Email";
        /// <summary>
        /// "Area" is a different key from "UserArea", which the UserArea property uses.
        /// </summary>
        public const string Area = "Area";
        /// <summary>
        /// "Nivel" is distinct from the "UserNivel" key that the int property UserNivel reads.
        /// Reading this one through GetProperty gives text, not that int.
        /// </summary>
        public const string Nivel = "Nivel";
        public const string NumeroEmpleado = "NumeroEmpleado";
        /// <summary>
        /// This key is independent of "UserPassword", which backs the UserPassword property.
        /// Writing one does not update the other.
        /// </summary>
        public const string Password = "Password";
        public const string UserImageBase64 = "UserImageBase64";
        public const string UserProfileGotLastName = "UserProfileGotLastName";
        public const string NavigatetoPush = "NavigatetoPush";
        /// <summary>
        /// This badge key, NotificationIconNumber and UnreadNotificationsCount are three separate
        /// stores. Nothing here keeps them in step.
        /// </summary>
        public const string IconNotificationBadge = "IconNotificationBadge";
        /// <summary>
        /// SelectedQr and SelectedQrId sit under two keys, and each write is its own call. A caller
        /// that changes the selection has to write both, or the pair reads mismatched.
        /// </summary>
        public const string SelectedQr = "SelectedQr";
        public const string SelectedQrId = "SelectedQrId";

        /// <summary>
        /// If this is read with GetBoleanProperty, a never-written key comes back false.
        /// </summary>
        public const string VideoPresented = "VideoPresented";

        /// <summary>
        /// "AppToken" and "DeviceToken" are separate keys. The DeviceToken property does not see
        /// values stored here.
        /// </summary>
        public const string AppToken = "AppToken";

        /// <summary>
        /// This is read again on every access rather than held in a field, so each get or set goes
        /// to the current settings instance from Plugin.Settings.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                // Every typed property and helper in the class goes through this getter, so it is
                // the one place that decides which store backs all reads and writes.
                return CrossSettings.Current;
            }
        }

        #endregion

        #region SETTINGS PROPERTIES OLD

        /// <summary>
        /// SETTINGS PROPERTIES
        /// </summary>

        #region PhoneValidate

        private const string PhoneValidate_PropertyName = "PhoneValidate_4";
        /// <summary>
        /// This is static readonly rather than const, and it is passed as the fallback on each
        /// read. Changing it alters what unset installs see without touching any stored value.
        /// </summary>
        private static readonly bool PhoneValidate_PropertyDefault = false;

        public static bool PhoneValidate
        {
            // A missing key returns false, so "never set" and "set to false" read the same.
            get { return AppSettings.GetValueOrDefault<bool>(PhoneValidate_PropertyName, PhoneValidate_PropertyDefault); }
            set
            {
                // The setter raises no change notification, so any UI showing this flag must read
                // it again after a write.
                AppSettings.AddOrUpdateValue<bool>(PhoneValidate_PropertyName, value);
            }
        }

        #endregion

        #region UserVerifiedName

        /// <summary>
        /// Keeps the "_4" suffix like the other keys in this group. Renaming the key drops the
        /// stored name for existing installs.
        /// </summary>
        private const string UserVerifiedName_PropertyName = "UserVerifiedName_4";

        public static string UserVerifiedName
        {
            // A missing key returns an empty string, so callers cannot tell an unset value from a
            // stored empty one.
            get { return AppSettings.GetValueOrDefault<string>(UserVerifiedName_PropertyName, string.Empty); }
            set
            {
                // The value is written as given, and later reads return exactly this text until it
                // is overwritten.
                AppSettings.AddOrUpdateValue<string>(UserVerifiedName_PropertyName, value);
            }
        }

        #endregion

        #region IsHome

        /// <summary>
        /// The key text matches the property name and has no "_4" suffix, so values stored under it
        /// are unaffected by the suffixed keys in this group.
        /// </summary>
        private const string IsHome_PropertyName = "IsHomePresented";
        private static readonly bool IsHome_PropertyDefault = false;

        public static bool IsHomePresented
        {
            // A fresh install reads false here until something writes true.
            get { return AppSettings.GetValueOrDefault<bool>(IsHome_PropertyName, IsHome_PropertyDefault); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(IsHome_PropertyName, value);
            }
        }

        #endregion

        #region IsGoogleLogin

        private const string IsGoogleLogin_PropertyName = "IsGoogleLogin";
        private static readonly bool IsGoogleLogin_PropertyDefault = false;

        public static bool IsGoogleLogin
        {
            // The login flags IsLogIn, IsLogInGuest, IsGoogleLogin and IsLinkedInLogin each live
            // under their own key. Setting one true does not clear the others, so more than one
            // can read true at once.
            get { return AppSettings.GetValueOrDefault<bool>(IsGoogleLogin_PropertyName, IsGoogleLogin_PropertyDefault); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(IsGoogleLogin_PropertyName, value);
            }
        }

        #endregion

        #region IsLogIn

        /// <summary>
        /// The login flag is stored under a "_4" key. Editing this text makes every existing
        /// install read as logged out (false) on next launch.
        /// </summary>
        private const string IsLogin_PropertyName = "IsLogin_4";
        private static readonly bool IsLogin_PropertyDefault = false;

        public static bool IsLogIn
        {
            get { return AppSettings.GetValueOrDefault<bool>(IsLogin_PropertyName, IsLogin_PropertyDefault); }
            set
            {
                // Writing false changes only this key. Names, email and other user values stored
                // by the properties below stay on the device until each is overwritten.
                AppSettings.AddOrUpdateValue<bool>(IsLogin_PropertyName, value);
            }
        }

        #endregion

        #region IsLogIngGuest

        private const string IsLogInGuest_PropertyName = "IsLogInGuest";
        private static readonly bool IsLogInGuest_PropertyDefault = false;

        public static bool IsLogInGuest
        {
            get { return AppSettings.GetValueOrDefault<bool>(IsLogInGuest_PropertyName, IsLogInGuest_PropertyDefault); }
            set
            {
                // Stored apart from IsLogIn, so a guest session and a full login are tracked
                // independently.
                AppSettings.AddOrUpdateValue<bool>(IsLogInGuest_PropertyName, value);
            }
        }

        #endregion

        #region IsLinkedInLogin

        /// <summary>
        /// Shares the "_4" key suffix. Changing it resets the flag to false for stored users.
        /// </summary>
        private const string IsLinkedInLogin_PropertyName = "IsLinkedInLogin_4";
        private static readonly bool IsLinkedInLogin_PropertyDefault = false;

        public static bool IsLinkedInLogin
        {
            get { return AppSettings.GetValueOrDefault<bool>(IsLinkedInLogin_PropertyName, IsLinkedInLogin_PropertyDefault); }
            set
            {
                // Only this key is updated. UserLinkedInID and LinkedInLoginJsonResponse keep
                // their earlier contents unless written as well.
                AppSettings.AddOrUpdateValue<bool>(IsLinkedInLogin_PropertyName, value);
            }
        }

        #endregion

        #region UserEmail

        private const string UserEmail_PropertyName = "UserEmail";

        public static string UserEmail
        {
            get { return AppSettings.GetValueOrDefault<string>(UserEmail_PropertyName, string.Empty); }
            set
            {
                // There is no format check, and any string is stored as given.
                AppSettings.AddOrUpdateValue<string>(UserEmail_PropertyName, value);
            }
        }

        #endregion

        #region UserID

        private const string UserID_PropertyName = "UserID";

        public static string UserID
        {
            // The user id is kept as text, while LastNotificationID below is an int. Comparing ids
            // across the two needs a parse.
            get { return AppSettings.GetValueOrDefault<string>(UserID_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserID_PropertyName, value);
            }
        }

        #endregion

        #region UserLinkedInID

        private const string UserLinkedInID_PropertyName = "UserLinkedInID";

        public static string UserLinkedInID
        {
            get { return AppSettings.GetValueOrDefault<string>(UserLinkedInID_PropertyName, string.Empty); }
            set
            {
                // Independent of UserID, so the two ids can differ or one can be empty while the
                // other is set.
                AppSettings.AddOrUpdateValue<string>(UserLinkedInID_PropertyName, value);
            }
        }

        #endregion

        #region UserMembresiaStatus

        private const string UserMembresiaStatus_PropertyName = "UserMembresiaStatus";

        public static string UserMembresiaStatus
        {
            // This status is a string under its own key, separate from the MembershipPaid bool.
            // Updating one leaves the other as it was.
            get { return AppSettings.GetValueOrDefault<string>(UserMembresiaStatus_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserMembresiaStatus_PropertyName, value);
            }
        }

        #endregion

        #region UserPassword

        private const string UserPassword_PropertyName = "UserPassword";

        public static string UserPassword
        {
            get { return AppSettings.GetValueOrDefault<string>(UserPassword_PropertyName, string.Empty); }
            set
            {
                // The value is written exactly as passed to this key, which is not the "Password"
                // constant's key above.
                AppSettings.AddOrUpdateValue<string>(UserPassword_PropertyName, value);
            }
        }

        #endregion

        #region UserFirstName

        private const string UserFirstName_PropertyName = "UserFirstName";

        public static string UserFirstName
        {
            // UserFirstName, UserName and UserDisplayName are three keys. None is derived from the
            // others, so each must be written on its own.
            get { return AppSettings.GetValueOrDefault<string>(UserFirstName_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserFirstName_PropertyName, value);
            }
        }

        #endregion

        #region UserName

        private const string UserName_PropertyName = "UserName";

        public static string UserName
        {
            // An unset name reads as "", the same as a stored empty name.
            get { return AppSettings.GetValueOrDefault<string>(UserName_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserName_PropertyName, value);
            }
        }

        #endregion

        #region UserDisplayName

        private const string UserDisplayName_PropertyName = "UserDisplayName";

        public static string UserDisplayName
        {
            get { return AppSettings.GetValueOrDefault<string>(UserDisplayName_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserDisplayName_PropertyName, value);
            }
        }

        #endregion

        #region UserArea

        private const string UserArea_PropertyName = "UserArea";

        public static string UserArea
        {
            // Read by this key, "UserArea", and not by the "Area" constant's key.
            get { return AppSettings.GetValueOrDefault<string>(UserArea_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserArea_PropertyName, value);
            }
        }

        #endregion

        #region UserNivel

        private const string UserNivel_PropertyName = "UserNivel";

        /// <summary>
        /// Stored as an int. A missing key returns 0, so a real level of 0 and "not saved" look the
        /// same.
        /// </summary>
        public static int UserNivel
        {
            get { return AppSettings.GetValueOrDefault<int>(UserNivel_PropertyName, 0); }
            set
            {
                // Any int is accepted, including negatives, and there is no range check.
                AppSettings.AddOrUpdateValue<int>(UserNivel_PropertyName, value);
            }
        }

        #endregion

        #region UserLastName

        private const string UserLastName_PropertyName = "UserLastName";

        public static string UserLastName
        {
            // UserLastName, UserApellidoPaterno and UserApellidoMaterno are kept separately.
            // Writing a full last name here does not split it into the other two.
            get { return AppSettings.GetValueOrDefault<string>(UserLastName_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserLastName_PropertyName, value);
            }
        }

        #endregion

        #region UserApellidoPaterno

        private const string UserApellidoPaterno_PropertyName = "UserApellidoPaterno";

        public static string UserApellidoPaterno
        {
            get { return AppSettings.GetValueOrDefault<string>(UserApellidoPaterno_PropertyName, string.Empty); }
            // Written independently of UserLastName, so the two can disagree after a partial
            // update.
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserApellidoPaterno_PropertyName, value);
            }
        }

        #endregion

        #region UserApellidoMaterno

        private const string UserApellidoMaterno_PropertyName = "UserApellidoMaterno";

        public static string UserApellidoMaterno
        {
            get { return AppSettings.GetValueOrDefault<string>(UserApellidoMaterno_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserApellidoMaterno_PropertyName, value);
            }
        }

        #endregion

        #region UserHeadline

        private const string UserHeadline_PropertyName = "UserHeadline";

        public static string UserHeadline
        {
            get { return AppSettings.GetValueOrDefault<string>(UserHeadline_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserHeadline_PropertyName, value);
            }
        }

        #endregion

        #region UserMaidenname

        private const string UserMaidenname_PropertyName = "UserMaidenname";

        public static string UserMaidenname
        {
            // Like the other profile strings, an absent value and a stored empty value both read
            // as "".
            get { return AppSettings.GetValueOrDefault<string>(UserMaidenname_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserMaidenname_PropertyName, value);
            }
        }

        #endregion

        #region UserInsdustry

        private const string UserInsdustry_PropertyName = "UserInsdustry";

        public static string UserInsdustry
        {
            // The key is the exact text shown. Altering its characters would point reads at a new,
            // empty key and leave old values unread.
            get { return AppSettings.GetValueOrDefault<string>(UserInsdustry_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserInsdustry_PropertyName, value);
            }
        }

        #endregion

        #region UserPublicProfileUrl

        private const string UserPublicProfileUrl_PropertyName = "UserPublicProfileUrl";

        public static string UserPublicProfileUrl
        {
            // Stored as plain text, and nothing checks that it is a well-formed URL.
            get { return AppSettings.GetValueOrDefault<string>(UserPublicProfileUrl_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserPublicProfileUrl_PropertyName, value);
            }
        }

        #endregion

        #region UserPictureUrl

        private const string UserPictureUrl_PropertyName = "UserPictureUrl";

        public static string UserPictureUrl
        {
            // This key, "UserPictureUrl", is separate from the "UrlPicture" constant's key.
            get { return AppSettings.GetValueOrDefault<string>(UserPictureUrl_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserPictureUrl_PropertyName, value);
            }
        }

        #endregion

        #region UserPais

        private const string UserPais_PropertyName = "UserPais";

        public static string UserPais
        {
            // Country and city are two independent keys, and an update to one leaves the other
            // unchanged.
            get { return AppSettings.GetValueOrDefault<string>(UserPais_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserPais_PropertyName, value);
            }
        }

        #endregion

        #region UserCiudad

        private const string UserCiudad_PropertyName = "UserCiudad";

        public static string UserCiudad
        {
            get { return AppSettings.GetValueOrDefault<string>(UserCiudad_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserCiudad_PropertyName, value);
            }
        }

        #endregion

        #region UserSummary

        private const string UserSummary_PropertyName = "UserSummary";

        public static string UserSummary
        {
            get { return AppSettings.GetValueOrDefault<string>(UserSummary_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserSummary_PropertyName, value);
            }
        }

        #endregion

        #region UserVerifiedPhone

        private const string UserVerifiedPhone_PropertyName = "UserVerifiedPhone";

        public static string UserVerifiedPhone
        {
            // The phone number here, UserMobile, and the PhoneValidate flag are three separate
            // keys. Marking the phone valid does not record which number was checked.
            get { return AppSettings.GetValueOrDefault<string>(UserVerifiedPhone_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserVerifiedPhone_PropertyName, value);
            }
        }

        #endregion

        #region LinkedInLoginProcess

        private const string LinkedInLoginProcess_PropertyName = "LinkedInLoginProcess";
        private static readonly bool LinkedInLoginProcess_PropertyDefault = false;

        public static bool LinkedInLoginProcess
        {
            // Because it is persisted, the flag stays true across restarts until something writes
            // false. An interrupted flow therefore still reads true on the next launch.
            get { return AppSettings.GetValueOrDefault<bool>(LinkedInLoginProcess_PropertyName, LinkedInLoginProcess_PropertyDefault); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(LinkedInLoginProcess_PropertyName, value);
            }
        }

        #endregion

        #region UserMobile

        private const string UserMobile_PropertyName = "UserMobile";

        public static string UserMobile
        {
            get { return AppSettings.GetValueOrDefault<string>(UserMobile_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserMobile_PropertyName, value);
            }
        }

        #endregion

        #region DataPorcentajeMensual

        private const string PorcentajeMensual_PropertyName = "PorcentajeMensual";

        /// <summary>
        /// This and the performance figures below are int settings defaulting to 0. A fresh install
        /// or cleared store shows zeros rather than blanks, and fractional values cannot be kept
        /// here.
        /// </summary>
        public static int PorcentajeMensual
        {
            // Percentages go in as whole numbers: 85 percent is stored as 85, and 85.4 must be
            // converted to an int by the caller first.
            get { return AppSettings.GetValueOrDefault<int>(PorcentajeMensual_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(PorcentajeMensual_PropertyName, value);
            }
        }

        #endregion

        #region PorcentajeAnual

        private const string PorcentajeAnual_PropertyName = "PorcentajeAnual";

        public static int PorcentajeAnual
        {
            // An annual figure that has never been saved shows as 0, the same as a real zero.
            get { return AppSettings.GetValueOrDefault<int>(PorcentajeAnual_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(PorcentajeAnual_PropertyName, value);
            }
        }

        #endregion

        #region FillRate

        private const string FillRate_PropertyName = "FillRate";

        /// <summary>
        /// Integer only: a rate such as 87.6 must be rounded or truncated by the caller before it
        /// is stored.
        /// </summary>
        public static int FillRate
        {
            // With no stored value this returns 0, so a screen cannot tell "no data" from a zero
            // rate.
            get { return AppSettings.GetValueOrDefault<int>(FillRate_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(FillRate_PropertyName, value);
            }
        }

        #endregion

        #region VentaPresupuesto

        private const string VentaPresupuesto_PropertyName = "VentaPresupuesto";

        public static int VentaPresupuesto
        {
            // These sales figures are ints, capped at 2,147,483,647. A larger total cannot be
            // stored here without being scaled or converted by the caller.
            get { return AppSettings.GetValueOrDefault<int>(VentaPresupuesto_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPresupuesto_PropertyName, value);
            }
        }

        #endregion

        #region VentaPresupuestoPPF

        private const string VentaPresupuestoPPF_PropertyName = "VentaPresupuestoPPF";

        public static int VentaPresupuestoPPF
        {
            // Kept under its own key, so the PPF figure and the plain VentaPresupuesto figure are
            // saved and read independently.
            get { return AppSettings.GetValueOrDefault<int>(VentaPresupuestoPPF_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPresupuestoPPF_PropertyName, value);
            }
        }

        #endregion

        #region VentaPronostico

        private const string VentaPronostico_PropertyName = "VentaPronostico";

        public static int VentaPronostico
        {
            // Same int storage as the other sales figures, returning 0 when unset.
            get { return AppSettings.GetValueOrDefault<int>(VentaPronostico_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPronostico_PropertyName, value);
            }
        }

        #endregion

        #region VentaPronosticoPPF

        private const string VentaPronosticoPPF_PropertyName = "VentaPronosticoPPF";

        public static int VentaPronosticoPPF
        {
            get { return AppSettings.GetValueOrDefault<int>(VentaPronosticoPPF_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPronosticoPPF_PropertyName, value);
            }
        }

        #endregion

        #region WMape

        private const string WMape_PropertyName = "WMape";

        public static int WMape
        {
            // Integer only, so a fractional error value such as 12.7 has to be rounded by the
            // caller before saving.
            get { return AppSettings.GetValueOrDefault<int>(WMape_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(WMape_PropertyName, value);
            }
        }

        #endregion

        #region VentaAnioAnterior

        private const string VentaAnioAnterior_PropertyName = "VentaAnioAnterior";

        public static int VentaAnioAnterior
        {
            // Separate from its PPF, LM and CM counterparts, and each has to be written by its own
            // setter.
            get { return AppSettings.GetValueOrDefault<int>(VentaAnioAnterior_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaAnioAnterior_PropertyName, value);
            }
        }

        #endregion

        #region VentaAnioAnteriorPPF

        private const string VentaAnioAnteriorPPF_PropertyName = "VentaAnioAnteriorPPF";

        public static int VentaAnioAnteriorPPF
        {
            get { return AppSettings.GetValueOrDefault<int>(VentaAnioAnteriorPPF_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaAnioAnteriorPPF_PropertyName, value);
            }
        }

        #endregion

        #region Calificacion

        private const string Calificacion_PropertyName = "Calificacion";

        public static int Calificacion
        {
            // With no stored rating this reads 0.
            get { return AppSettings.GetValueOrDefault<int>(Calificacion_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(Calificacion_PropertyName, value);
            }
        }

        #endregion

        #region FillRateLM

        private const string FillRateLM_PropertyName = "FillRateLM";

        /// <summary>
        /// The LM group mirrors the unsuffixed figures under separate keys. Each key is
        /// independent, so updating one period never changes another.
        /// </summary>
        public static int FillRateLM
        {
            // Reads 0 until the LM figure is first written.
            get { return AppSettings.GetValueOrDefault<int>(FillRateLM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(FillRateLM_PropertyName, value);
            }
        }

        #endregion

        #region VentaPresupuestoLM

        private const string VentaPresupuestoLM_PropertyName = "VentaPresupuestoLM";

        public static int VentaPresupuestoLM
        {
            // Nothing links this to VentaPresupuesto or VentaPresupuestoCM, so writing this key
            // leaves those two unchanged.
            get { return AppSettings.GetValueOrDefault<int>(VentaPresupuestoLM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPresupuestoLM_PropertyName, value);
            }
        }

        #endregion

        #region VentaPronosticoLM

        private const string VentaPronosticoLM_PropertyName = "VentaPronosticoLM";

        public static int VentaPronosticoLM
        {
            get { return AppSettings.GetValueOrDefault<int>(VentaPronosticoLM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPronosticoLM_PropertyName, value);
            }
        }

        #endregion

        #region WMapeLM

        private const string WMapeLM_PropertyName = "WMapeLM";

        public static int WMapeLM
        {
            get { return AppSettings.GetValueOrDefault<int>(WMapeLM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(WMapeLM_PropertyName, value);
            }
        }

        #endregion

        #region VentaAnioAnteriorLM

        private const string VentaAnioAnteriorLM_PropertyName = "VentaAnioAnteriorLM";

        public static int VentaAnioAnteriorLM
        {
            // Returns 0 if this LM value was never saved, even when the unsuffixed value exists.
            get { return AppSettings.GetValueOrDefault<int>(VentaAnioAnteriorLM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaAnioAnteriorLM_PropertyName, value);
            }
        }

        #endregion

        #region CalificacionLM

        private const string CalificacionLM_PropertyName = "CalificacionLM";

        public static int CalificacionLM
        {
            get { return AppSettings.GetValueOrDefault<int>(CalificacionLM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(CalificacionLM_PropertyName, value);
            }
        }

        #endregion

        #region FillRateCM

        private const string FillRateCM_PropertyName = "FillRateCM";

        /// <summary>
        /// The CM group is stored under its own keys, like LM. All seven CM values must be written
        /// to keep the set consistent.
        /// </summary>
        public static int FillRateCM
        {
            // Reads 0 until the CM figure is first written.
            get { return AppSettings.GetValueOrDefault<int>(FillRateCM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(FillRateCM_PropertyName, value);
            }
        }

        #endregion

        #region VentaPresupuestoCM

        private const string VentaPresupuestoCM_PropertyName = "VentaPresupuestoCM";

        public static int VentaPresupuestoCM
        {
            // Each CM setter is a separate store call. A reader running between two of them sees a
            // mix of old and new CM values.
            get { return AppSettings.GetValueOrDefault<int>(VentaPresupuestoCM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPresupuestoCM_PropertyName, value);
            }
        }

        #endregion

        #region VentaPronosticoCM

        private const string VentaPronosticoCM_PropertyName = "VentaPronosticoCM";

        public static int VentaPronosticoCM
        {
            get { return AppSettings.GetValueOrDefault<int>(VentaPronosticoCM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaPronosticoCM_PropertyName, value);
            }
        }

        #endregion

        #region WMapeCM

        private const string WMapeCM_PropertyName = "WMapeCM";

        public static int WMapeCM
        {
            get { return AppSettings.GetValueOrDefault<int>(WMapeCM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(WMapeCM_PropertyName, value);
            }
        }

        #endregion

        #region VentaAnioAnteriorCM

        private const string VentaAnioAnteriorCM_PropertyName = "VentaAnioAnteriorCM";

        public static int VentaAnioAnteriorCM
        {
            get { return AppSettings.GetValueOrDefault<int>(VentaAnioAnteriorCM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(VentaAnioAnteriorCM_PropertyName, value);
            }
        }

        #endregion

        #region CalificacionCM

        private const string CalificacionCM_PropertyName = "CalificacionCM";

        public static int CalificacionCM
        {
            // The last of the CM values. It defaults to 0 like the rest.
            get { return AppSettings.GetValueOrDefault<int>(CalificacionCM_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(CalificacionCM_PropertyName, value);
            }
        }

        #endregion

        #region HomeTipString

        private const string HomeTipString_PropertyName = "HomeTipString";

        public static string HomeTipString
        {
            // Stored as plain text with no length or format check.
            get { return AppSettings.GetValueOrDefault<string>(HomeTipString_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(HomeTipString_PropertyName, value);
            }
        }

        #endregion

        #region HomeTipImageDorvafenBottle

        private const string HomeTipImageDorvafenBottle_PropertyName = "HomeTipImageDorvafenBottle";

        public static string HomeTipImageDorvafenBottle
        {
            // Holds a string, and "" when nothing has been stored.
            get { return AppSettings.GetValueOrDefault<string>(HomeTipImageDorvafenBottle_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(HomeTipImageDorvafenBottle_PropertyName, value);
            }
        }

        #endregion

        #region NotificationNavigateToFromPush

        private const string NotificationNavigateToFromPush_PropertyName = "NotificationNavigateToFromPush";

        /// <summary>
        /// Defaults to false when the key has never been written.
        /// </summary>
        public static bool NotificationNavigateToFromPush
        {
            // This key differs from the "NavigatetoPush" constant's key, so a flag written through
            // one is not seen by the other.
            get { return AppSettings.GetValueOrDefault<bool>(NotificationNavigateToFromPush_PropertyName, false); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(NotificationNavigateToFromPush_PropertyName, value);
            }
        }

        #endregion

        #region NotificationID

        private const string NotificationID_PropertyName = "NotificationID";

        public static string NotificationID
        {
            // The notification id is text here, while LastNotificationID is an int under another
            // key.
            get { return AppSettings.GetValueOrDefault<string>(NotificationID_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationID_PropertyName, value);
            }
        }

        #endregion

        #region NotificationTitle

        private const string NotificationTitle_PropertyName = "NotificationTitle";

        public static string NotificationTitle
        {
            // Every notification field from here down is its own key and its own write. A new
            // notification saved field by field can briefly read mixed with the previous one.
            get { return AppSettings.GetValueOrDefault<string>(NotificationTitle_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationTitle_PropertyName, value);
            }
        }

        #endregion

        #region NotificationMessage

        private const string NotificationMessage_PropertyName = "NotificationMessage";

        public static string NotificationMessage
        {
            // An absent message and an empty message both read as "".
            get { return AppSettings.GetValueOrDefault<string>(NotificationMessage_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationMessage_PropertyName, value);
            }
        }

        #endregion

        #region NotificationMessageId

        private const string NotificationMessageId_PropertyName = "NotificationMessageId";

        public static string NotificationMessageId
        {
            get { return AppSettings.GetValueOrDefault<string>(NotificationMessageId_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationMessageId_PropertyName, value);
            }
        }

        #endregion

        #region NotificationMemberId

        private const string NotificationMemberId_PropertyName = "NotificationMemberId";

        public static string NotificationMemberId
        {
            get { return AppSettings.GetValueOrDefault<string>(NotificationMemberId_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationMemberId_PropertyName, value);
            }
        }

        #endregion

        #region NotificationChannelId

        private const string NotificationChannelId_PropertyName = "NotificationChannelId";

        public static string NotificationChannelId
        {
            // Stored independently. Clearing a notification means writing each of these keys,
            // since there is no single reset.
            get { return AppSettings.GetValueOrDefault<string>(NotificationChannelId_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationChannelId_PropertyName, value);
            }
        }

        #endregion

        #region NotificationExtra

        private const string NotificationExtra_PropertyName = "NotificationExtra";

        public static string NotificationExtra
        {
            // Any text is accepted, and nothing here parses or checks its shape.
            get { return AppSettings.GetValueOrDefault<string>(NotificationExtra_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationExtra_PropertyName, value);
            }
        }

        #endregion

        #region NotificationIconNumber

        private const string NotificationIconNumber_PropertyName = "NotificationIconNumber";

        /// <summary>
        /// Kept as a string, not an int. A caller needing a number must parse it, and the empty
        /// default will not parse as a number.
        /// </summary>
        public static string NotificationIconNumber
        {
            get { return AppSettings.GetValueOrDefault<string>(NotificationIconNumber_PropertyName, string.Empty); }
            set
            {
                // The value is saved exactly as passed, so text that is not a number is stored and
                // returned unchanged.
                AppSettings.AddOrUpdateValue<string>(NotificationIconNumber_PropertyName, value);
            }
        }

        #endregion

        #region NotificationCategory

        private const string NotificationCategory_PropertyName = "NotificationCategory";

        public static string NotificationCategory
        {
            // Defaults to "" like the other notification strings.
            get { return AppSettings.GetValueOrDefault<string>(NotificationCategory_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationCategory_PropertyName, value);
            }
        }

        #endregion

        #region NotificationIDData

        private const string NotificationIDData_PropertyName = "NotificationIDData";

        public static string NotificationIDData
        {
            get { return AppSettings.GetValueOrDefault<string>(NotificationIDData_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(NotificationIDData_PropertyName, value);
            }
        }

        #endregion

        #region LinkedInAcceptLicense

        private const string LinkedInAcceptLicense_PropertyName = "LinkedInAcceptLicense";
        private static readonly bool LinkedInAcceptLicense_PropertyDefault = false;

        public static bool LinkedInAcceptLicense
        {
            // Reads false until acceptance is written. Writing false later makes it read as not
            // accepted again.
            get { return AppSettings.GetValueOrDefault<bool>(LinkedInAcceptLicense_PropertyName, LinkedInAcceptLicense_PropertyDefault); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(LinkedInAcceptLicense_PropertyName, value);
            }
        }

        #endregion

        #region LinkedInLoginJsonResponse

        private const string LinkedInLoginJsonResponse_PropertyName = "LinkedInLoginJsonResponse";
        /// <summary>
        /// Defaults to an empty string, so code parsing this JSON must handle "" before calling a
        /// deserializer.
        /// </summary>
        private static readonly string LinkedInLoginJsonResponse_PropertyDefault = "";

        public static string LinkedInLoginJsonResponse
        {
            // The whole response text is kept in one settings value, and reads return it as
            // stored.
            get { return AppSettings.GetValueOrDefault<string>(LinkedInLoginJsonResponse_PropertyName, LinkedInLoginJsonResponse_PropertyDefault); }
            set
            {
                // Writing replaces the previous response, and no earlier copy is kept.
                AppSettings.AddOrUpdateValue<string>(LinkedInLoginJsonResponse_PropertyName, value);
            }
        }

        #endregion

        #region AcceptTermsConditionsAndPrivacyPolicy

        private const string AcceptTermsConditionsAndPrivacyPolicy_PropertyName = "AcceptTermsConditionsAndPrivacyPolicy";
        private static readonly bool AcceptTermsConditionsAndPrivacyPolicy_PropertyDefault = false;

        public static bool AcceptTermsConditionsAndPrivacyPolicy
        {
            // A fresh install reads false here, so any acceptance gate depending on it stays
            // closed until true is written.
            get { return AppSettings.GetValueOrDefault<bool>(AcceptTermsConditionsAndPrivacyPolicy_PropertyName, AcceptTermsConditionsAndPrivacyPolicy_PropertyDefault); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(AcceptTermsConditionsAndPrivacyPolicy_PropertyName, value);
            }
        }

        #endregion

        #region MembershipPaid

        private const string MembershipPaid_PropertyName = "MembershipPaid";
        private static readonly bool MembershipPaid_PropertyDefault = false;

        public static bool MembershipPaid
        {
            // This bool is independent of UserMembresiaStatus, and the two can disagree.
            get { return AppSettings.GetValueOrDefault<bool>(MembershipPaid_PropertyName, MembershipPaid_PropertyDefault); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(MembershipPaid_PropertyName, value);
            }
        }

        #endregion

        #region UserVerifiedEsInvitado

        private const string UserVerifiedEsInvitado_PropertyName = "UserVerifiedEsInvitado";

        public static string UserVerifiedEsInvitado
        {
            // Defaults to the string "0", not empty. Checks against string.Empty will not detect
            // the unset case here.
            get { return AppSettings.GetValueOrDefault<string>(UserVerifiedEsInvitado_PropertyName, "0"); }
            set
            {
                // Once any value, even "", has been written, the key exists. Reads then return
                // that value instead of the "0" default.
                AppSettings.AddOrUpdateValue<string>(UserVerifiedEsInvitado_PropertyName, value);
            }
        }

        #endregion

        #region UserVerifiedCelValidoID

        private const string UserVerifiedCelValidoID_PropertyName = "UserVerifiedCelValidoID";

        public static string UserVerifiedCelValidoID
        {
            // An unset id reads as "".
            get { return AppSettings.GetValueOrDefault<string>(UserVerifiedCelValidoID_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserVerifiedCelValidoID_PropertyName, value);
            }
        }

        #endregion

        #region UserVerifiedMiembroIDQueInvita

        private const string UserVerifiedMiembroIDQueInvita_PropertyName = "UserVerifiedMiembroIDQueInvita";

        public static string UserVerifiedMiembroIDQueInvita
        {
            // Stored as text, so callers comparing it with other ids must use the same format.
            get { return AppSettings.GetValueOrDefault<string>(UserVerifiedMiembroIDQueInvita_PropertyName, string.Empty); }
            set
            {
                AppSettings.AddOrUpdateValue<string>(UserVerifiedMiembroIDQueInvita_PropertyName, value);
            }
        }

        #endregion

        #region UserInfoCompleted

        private const string UserInfoCompleted_PropertyName = "UserInfoCompleted";

        public static bool UserInfoCompleted
        {
            // Defaults to false, so the profile reads as incomplete until true is written.
            get { return AppSettings.GetValueOrDefault<bool>(UserInfoCompleted_PropertyName, false); }
            set
            {
                AppSettings.AddOrUpdateValue<bool>(UserInfoCompleted_PropertyName, value);
            }
        }

        #endregion

        #region DeviceToken

        private const string DeviceToken_PropertyName = "DeviceToken";

        public static string DeviceToken
        {
            // An unset token reads as "". Callers must test for empty before registering or
            // sending it.
            get { return AppSettings.GetValueOrDefault<string>(DeviceToken_PropertyName, ""); }
            set
            {
                // Each write replaces the prior token, and no history is kept.
                AppSettings.AddOrUpdateValue<string>(DeviceToken_PropertyName, value);
            }
        }
        #endregion

        #region LastNotificationID

        private const string LastNotificationID_PropertyName = "LastNotificationID";

        public static int LastNotificationID
        {
            // A missing key returns 0, so an id comparison against 0 treats "none seen yet" as the
            // lowest id.
            get { return AppSettings.GetValueOrDefault<int>(LastNotificationID_PropertyName, 0); }
            set
            {
                // The setter does not check that the new id is higher. A caller that writes a
                // smaller id moves this marker backwards.
                AppSettings.AddOrUpdateValue<int>(LastNotificationID_PropertyName, value);
            }
        }

        #endregion

        #region HighestScore

        /// <summary>
        /// No access modifier is given, so this key constant is private like the other key fields.
        /// </summary>
        const string HighestScore_PropertyName = "HighestScore";
        public static string HighestScore
        {
            // Defaults to the five-character string "00000", not empty. Code that compares or
            // parses this should expect that shape when nothing is stored.
            get { return AppSettings.GetValueOrDefault<string>(HighestScore_PropertyName, "00000"); }
            set
            {
                // Scores are text, so ordinal comparison is by character. "900" sorts above "1000"
                // because '9' > '1', so keep a fixed width like the "00000" default or compare the
                // parsed numbers.
                AppSettings.AddOrUpdateValue<string>(HighestScore_PropertyName, value);
            }
        }

        #endregion

        #region UnreadChatMessageCount

        /// <summary>
        /// Private by default, since no modifier is written.
        /// </summary>
        const string UnreadChatMessageCount_PropertyName = "UnreadChatMessageCount";
        public static int UnreadChatMessageCount
        {
            // Counts default to 0 when absent. Nothing here stops a caller from storing a negative
            // value.
            get { return AppSettings.GetValueOrDefault<int>(UnreadChatMessageCount_PropertyName, 0); }
            set
            {
                // Incrementing means a read followed by a write. If two updates both read 3, both
                // write 4 and one increment is lost.
                AppSettings.AddOrUpdateValue<int>(UnreadChatMessageCount_PropertyName, value);
            }
        }

        #endregion

        #region UnreadNotificationsCount

        const string UnreadNotificationsCount_PropertyName = "UnreadNotificationsCount";
        public static int UnreadNotificationsCount
        {
            // Separate from the "IconNotificationBadge" constant's key and from
            // NotificationIconNumber, so each must be kept current on its own.
            get { return AppSettings.GetValueOrDefault<int>(UnreadNotificationsCount_PropertyName, 0); }
            set
            {
                AppSettings.AddOrUpdateValue<int>(UnreadNotificationsCount_PropertyName, value);
            }
        }

        #endregion

        #endregion

        #region OTROS VALORES QUE NO TIENEN CONSTANTE OLD
        /// <summary>
        /// OTROS VALORES QUE NO TIENEN CONSTANTE
        /// OLD
        /// </summary>
        public static string GetProperty(string name)
        {
            // Any exception from the store is written to the console, and an empty string is
            // returned instead of being thrown. Callers therefore see failures and unset keys as
            // the same "".
            try
            {
                // Reads as string. The name is used verbatim as the key, so it must match the text
                // used when the value was written.
                return AppSettings.GetValueOrDefault<string>(name, string.Empty);
            }
            catch (Exception ex)
            {
                // The exception is logged only to the console, and the stack is not rethrown.
                Console.WriteLine(ex);
                // The same "" as an unset key, so the caller cannot tell a failed read from a
                // missing value.
                return string.Empty;
            }
        }

        /// <summary>
        /// Declared async void with no awaited work, so the write runs to completion before
        /// returning. Callers cannot await it or observe an exception from it.
        /// </summary>
        public static async void SetProperty(string name, string value)
        {
            // Failures are swallowed without logging. A failed write leaves the previous value, or
            // no value, in place and gives no signal.
            try
            {
                // The name is used verbatim as the key. Writing under a name that a typed property
                // uses, such as "UserEmail", changes that property's value too.
                AppSettings.AddOrUpdateValue<string>(name, value);
            }
            catch { }
        }

        /// <summary>
        /// Unlike GetProperty, this has no try/catch, so exceptions from the store reach the
        /// caller. A missing key returns false.
        /// </summary>
        public static bool GetBoleanProperty(string name)
        {
            // It reads as bool, so it should be used only with keys written as bool, for example
            // by SetBoleanProperty.
            return AppSettings.GetValueOrDefault<bool>(name, false);
        }

        /// <summary>
        /// Any exception from the store escapes an async void method, so the caller cannot catch it
        /// with a surrounding try.
        /// </summary>
        public static async void SetBoleanProperty(string name, bool value)
        {
            // With nothing awaited, the write finishes before the call returns, so a read right
            // after sees the new value.
            AppSettings.AddOrUpdateValue<bool>(name, value);
        }

        /// <summary>
        /// A missing key returns 0, and exceptions from the store are not caught here.
        /// </summary>
        public static int GetIntegerProperty(string name)
        {
            // It should be paired with SetIntegerProperty, or with a typed int property, on the
            // same key.
            return AppSettings.GetValueOrDefault<int>(name, 0);
        }

        /// <summary>
        /// Same shape as SetBoleanProperty: it writes before returning, and exceptions are not
        /// caught inside.
        /// </summary>
        public static async void SetIntegerProperty(string name, int value)
        {
            // The name is the raw key. Passing a typed property's key, such as "FillRate",
            // overwrites that property's stored value.
            AppSettings.AddOrUpdateValue<int>(name, value);
        }

        #endregion
    }
}
