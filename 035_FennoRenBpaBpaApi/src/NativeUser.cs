/*
 * Holds one user account record in memory and converts it to and from the fixed binary layout of
 * TCUSER_DOMAIN. One constructor builds a blank account and the other decodes a stored byte array;
 * both end by turning on a 127-character limit for the text setters. Administrator permissions are
 * linked: system administrator makes every other permission read as true, and clearing any single
 * permission drops system administrator. The five object-type permissions are bits in one mask,
 * while the others are separate fields. ToByteArray writes the fields back in stored order, and
 * SetPassword checks the plaintext length before storing the encrypted form.
 */
using System;
using System.Linq;
using System.Text;
using SolutionLib;

namespace FennoRen.Bpa.BpaApi
{
    internal class NativeUser : INativeUser
    {
        private readonly byte[] _tcUserData;
        private readonly IByteConvertionService _convertionService;
        private string _name = string.Empty;
        private string _password;
        private string _domain;
        private string _emailAddress;
        
        private bool _securityAdministrator;
        private bool _serverAdministrator;
        private bool _SystemAdministrator;
        private bool _toolAdministrator;
        /// <summary>
        /// Starts as a pass-through, so values assigned during construction are not length-checked;
        /// EnableLength127Validation replaces it as each constructor's final step.
        /// </summary>
        private Func<string, string, string> _validateLength = (data, name) => data;

        public NativeUser(IEntryId entryId,IByteConvertionService convertionService, CreateSidMaxDelegate sidmaxFactory, UserNamePolicy userNamePolicy, IPasswordEncryptor passwordEncryptor, IOemInformation oemInformation)
        {
            // Dependencies are stored before any property is assigned, because the Name setter
            // below calls _userNamePolicy.
            _userNamePolicy = userNamePolicy;
            _convertionService = convertionService;
            _passwordEncryptor = passwordEncryptor;
            _oemInformation = oemInformation;
            // Even the empty name goes through the name policy here.
            this.Name = string.Empty;
            this.Domain =string.Empty;
            this.Password = string.Empty;
            this.EmailAddress = string.Empty;
            this.LastLoggedIn = DateTime.MinValue;
            this.EntryId = new EntryIdSetExplicitly(EntryScopeEnum.NONE_100,EntryType.ETGUID_USER,0);
            this.LastLoggedIn = DateTime.Today;
            this.IsSystemAdministrator = false;
            this.IsSecurityAdministrator = false;
            this.IsServerAdministrator = false;
            this.IsToolAdministrator = false;
            GlobalObjAdministrator = 0;
            this.Reserved2 = false;
            this.Reserved3 = false;
            this.HiddenUser = false;
            this.DisableAccount = false;
            this.UserAuthenticationType = UserAuthenticationTypeEnum.UAT_BPA;
            this.Sid = sidmaxFactory(new SIDMAX_DOMAIN());
            this.Reserved = 0;
            this.IsDefaultAdministratorAccount = false;
            // From here on, the Domain, EmailAddress, Name and Password setters reject values over
            // 127 characters.
            EnableLength127Validation();
        }
        public NativeUser(IEntryId entryId, IByteConvertionService convertionService, CreateSidMaxDelegate sidmaxFactory, byte[] tcUserData, UserNamePolicy userNamePolicy, IPasswordEncryptor passwordEncryptor, IOemInformation oemInformation)
        {
            _userNamePolicy = userNamePolicy;
            _tcUserData = tcUserData;
            _convertionService = convertionService;
            _passwordEncryptor = passwordEncryptor;
            _oemInformation = oemInformation;
            // The raw bytes are decoded into TCUSER_DOMAIN, and the byte-array text fields are
            // read as UTF-8 with trailing null padding trimmed.
            var userData = _convertionService.ByteArrayToStructure<TCUSER_DOMAIN>(_tcUserData);
            // The field is written directly, so a stored name does not pass through the name
            // policy.
            this._name = System.Text.Encoding.UTF8.GetString(userData.szName).TrimEnd('\0');
            this.Domain = userData.szDomain;
            this.Password = System.Text.Encoding.UTF8.GetString(userData.szPassword).TrimEnd('\0');
            this.EmailAddress = System.Text.Encoding.UTF8.GetString(userData.szEmailAddr).TrimEnd('\0');
            // The FILETIME halves are joined into one 64-bit count of 100-nanosecond intervals:
            // high 1 and low 16 give 4294967312, which FromFileTime converts to local time.
            long lastLoggedInDate = userData.ftLastLoggedIn.dwHighDateTime;
            lastLoggedInDate <<= 32;
            lastLoggedInDate += userData.ftLastLoggedIn.dwLowDateTime ;
            this.LastLoggedIn = DateTime.FromFileTime(lastLoggedInDate);
            if(userData.eid.guidEntryType == Guid.Empty)
                userData.eid.guidEntryType = EntryType.ETGUID_USER;
            // The entry id comes from the parameter, not from the decoded record.
            this.EntryId = entryId;
            // These four permissions are assigned before IsSystemAdministrator, because a false
            // value passed to any of their setters clears system administrator; assigning it last
            // lets a stored system administrator cascade every permission to true.
            this.IsSecurityAdministrator = userData.bSecurityAdministrator;
            this.IsServerAdministrator = userData.bServerAdministrator;
            this.IsToolAdministrator = userData.bActionAdministrator;
            this.IsSystemAdministrator = userData.bSystemAdministrator;
            // This replaces any bits the cascade above set in the mask; while the account is
            // system administrator, the flag getters still report true whatever these bits hold.
            this.GlobalObjAdministrator = (GLOBALOBJADMINTYPE)userData.dwGlobalObjAdministrator;
            this.Reserved2 = userData.bReserved2;
            this.Reserved3 =  userData.bReserved3;
            this.HiddenUser = userData.bHiddenUser;
            this.DisableAccount = userData.bDisableAccount;
            this.UserAuthenticationType = (UserAuthenticationTypeEnum)userData.uat;
            this.Sid = sidmaxFactory(userData.sid);
            this.Reserved = userData.dwReserved;
            IsDefaultAdministratorAccount = userData.bDefaultAdministratorAccount;
            EnableLength127Validation();
        }

        public bool Reserved2 { get; set;}

        public bool Reserved3 { get; set;}
        public bool IsDefaultAdministratorAccount { get; set; }
        public bool DisableAccount { get; set; }
        

        public string Domain 
        { 
            get => _domain;
            // Null passes the length check unchanged.
            set => _domain = _validateLength(value,nameof(Domain));
        }

        public uint Reserved { get; set; }
        
        /// <summary>
        /// Email address for this user
        /// </summary>
        public string EmailAddress 
        { 
            get => _emailAddress;
            set => _emailAddress = _validateLength(value,nameof(EmailAddress));
        }

        /// <summary>
        /// Unique entry id for this user
        /// </summary>
        public IEntryId EntryId { get; set;}
        /// <summary>
        /// What objects can this 'admin' administrator
        /// </summary>
        private GLOBALOBJADMINTYPE GlobalObjAdministrator { get; set;}

        /// <summary>
        /// Should this account be displayed in the GUI
        /// </summary>
        public bool HiddenUser  { get; set;}
        /// <summary>
        /// When did this user last log in
        /// </summary>
        public DateTime? LastLoggedIn { get; set;}

        /// <summary>
        /// Name of this user
        /// </summary>
        public string Name { 
            get => _name;
            // The name policy runs first and the 127-character limit is applied to its result, so
            // the policy may change the value before it is measured.
            set => _name =_validateLength(_userNamePolicy.ValidateName(value), nameof(Name));
        }
        /// <summary>
        /// Password for this user
        /// </summary>
        public string Password 
        {
            get => _password;
            set => _password = _validateLength(value,nameof(Password));
        }


        /// <summary>
        /// Permission to adminstrate security
        /// </summary>
        public bool IsSecurityAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>_securityAdministrator);
            set => ApplySetSecurityPolicy(value,v=>_securityAdministrator=v);
        }
        
        /// <summary>
        /// Permission to adminstrate servers
        /// </summary>
        public bool IsServerAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>_serverAdministrator);
            set => ApplySetSecurityPolicy(value,v=>_serverAdministrator=v);
        }
        
        /// <summary>
        /// This user is a system administrator
        /// </summary>
        public bool IsSystemAdministrator 
        { 
            get => _SystemAdministrator;
            // Setting true pushes every other permission to true through their setters; setting
            // false clears only this field, so the other permissions keep their stored values,
            // which their getters then report.
            set
            {
                _SystemAdministrator = value;
                if (_SystemAdministrator)
                {
                    IsSecurityAdministrator = true;
                    IsServerAdministrator = true;
                    IsToolAdministrator = true;
                    IsRepositoryAdministrator = true;
                    IsVariableAdministrator = true;
                    IsFormulaAdministrator = true;
                    IsFunctionAdministrator = true;
                    IsTaskAdministrator = true;
                }
            }
        }
        
        /// <summary>
        /// Permission to adminstrate tools
        /// </summary>
        public bool IsToolAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>_toolAdministrator);
            set => ApplySetSecurityPolicy(value,v=>_toolAdministrator = v);
        }

        public bool IsRepositoryAdministrator 
        { 
             get => ApplyGetSecurityPolicy(()=>GetFlag(GLOBALOBJADMINTYPE.ADMTYPE_REPOSITORY));
             set => ApplySetSecurityPolicy(value,v=>SetFlag(GLOBALOBJADMINTYPE.ADMTYPE_REPOSITORY,v));
        }

        public bool IsVariableAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>GetFlag(GLOBALOBJADMINTYPE.ADMTYPE_VARIABLE));
            set => ApplySetSecurityPolicy(value,v=>SetFlag(GLOBALOBJADMINTYPE.ADMTYPE_VARIABLE,v));
        }

        public bool IsFormulaAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>GetFlag(GLOBALOBJADMINTYPE.ADMTYPE_FORMULA));
            set => ApplySetSecurityPolicy(value,v=>SetFlag(GLOBALOBJADMINTYPE.ADMTYPE_FORMULA,v));
        }

        public bool IsFunctionAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>GetFlag(GLOBALOBJADMINTYPE.ADMTYPE_FUNCTION));
            set => ApplySetSecurityPolicy(value,v=>SetFlag(GLOBALOBJADMINTYPE.ADMTYPE_FUNCTION,v));
        }

        public bool IsTaskAdministrator 
        { 
            get => ApplyGetSecurityPolicy(()=>GetFlag(GLOBALOBJADMINTYPE.ADMTYPE_TASK));
            set => ApplySetSecurityPolicy(value,v=>SetFlag(GLOBALOBJADMINTYPE.ADMTYPE_TASK,v));
        }

        

        

        public ISidMax Sid { get; set;}

        public UserAuthenticationTypeEnum UserAuthenticationType { get; set;}

        public string DisplayName => 
            UserAuthenticationType == UserAuthenticationTypeEnum.UAT_NT || string.IsNullOrEmpty(this.Domain) ? Name : Domain +"\\"+Name;

       
        /// <summary>
        /// Adds or removes one bit of the permission mask; for a mask of 9 (variable and
        /// repository), clearing ADMTYPE_REPOSITORY (8) leaves 1.
        /// </summary>
        private void SetFlag(GLOBALOBJADMINTYPE flag, bool value)
        {
            if (value)
                GlobalObjAdministrator |= flag;
            else
                GlobalObjAdministrator &= ~flag;

        }

        /// <summary>
        /// Every permission getter passes through here, so a system administrator reads true
        /// without consulting the stored value.
        /// </summary>
        private bool ApplyGetSecurityPolicy(Func<bool> getModelValue)
        {
            if (IsSystemAdministrator)
                return true;
            return getModelValue();
        }
        /// <summary>
        /// The value is stored first; a false value then also clears system administrator, because
        /// a system administrator has to hold every permission.
        /// </summary>
        private void ApplySetSecurityPolicy(bool value, Action<bool> setModelValue)
        {

            setModelValue(value);
            if (!value)
                IsSystemAdministrator = false;
        }

        /// <summary>
        /// Tests one bit of the mask; with a mask of 9, ADMTYPE_FORMULA (2) gives 9 &amp; 2 = 0 and
        /// so false.
        /// </summary>
        private bool GetFlag(GLOBALOBJADMINTYPE flag)
        {
            if (IsSystemAdministrator) return true;
                
            return (GlobalObjAdministrator & flag) == flag;
        }

       

        /// <summary>
        /// The byte layout must match TCUSER_DOMAIN field for field. Text is null-padded to
        /// 256/256/128/128 bytes, each boolean is a 4-byte int, and a missing login time is
        /// written as the file time of zero.
        /// </summary>
        public byte[] ToByteArray()
        {
            // The numeric value of Scope is cast straight to ENTRYTYPE_DOMAIN and written
            // unchanged.
            var idomain = new IWENTRYID_DOMAIN()
            {
                dwSeqID = this.EntryId.Id,
                etEntryType =(ENTRYTYPE_DOMAIN) this.EntryId.Scope,
                guidEntryType = this.EntryId.Type
            };
            // The SID struct is rebuilt from the ISidMax properties, with the identifier authority
            // created empty and its value filled in afterwards.
            var sidMax = new SIDMAX_DOMAIN
            {
                Revision = Sid.Revision,
                SubAuthority = Sid.SubAuthority,
                SubAuthorityCount = Sid.SubAuthorityCount,
                IdentifierAuthority = new _SID_IDENTIFIER_AUTHORITY_DOMAIN()
            };
            sidMax.IdentifierAuthority.Value = Sid.IdentifierAuthorityValue;
            // Each text field is encoded first and then null-padded to its slot size in bytes,
            // because UTF-8 may use several bytes per character.
            var ret = ToPaddedBytes(Name, 256)
                .Concat(ToPaddedBytes(Domain, 256))
                .Concat(ToPaddedBytes(_password, 128))
                .Concat(ToPaddedBytes(EmailAddress, 128))
                .Concat(BitConverter.GetBytes((LastLoggedIn ?? DateTime.FromFileTimeUtc(0)).ToFileTime()))
                .Concat(_convertionService.StructureToByteArray(idomain))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(IsSystemAdministrator)))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(IsSecurityAdministrator)))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(IsServerAdministrator)))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(IsToolAdministrator)))
                .Concat(BitConverter.GetBytes((uint)GlobalObjAdministrator))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(Reserved2)))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(Reserved3)))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(HiddenUser)))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(DisableAccount)))
                .Concat(BitConverter.GetBytes((int)UserAuthenticationType))
                .Concat(_convertionService.StructureToByteArray(sidMax))
                .Concat(BitConverter.GetBytes(Reserved))
                .Concat(BitConverter.GetBytes(Convert.ToInt32(IsDefaultAdministratorAccount)))
                .ToArray();
                return ret;
        }

        /// <summary>
        /// Array.Resize pads with zero bytes or cuts off the tail: "ab" with size 128 gives 2 bytes
        /// plus 126 zeros, while a 300-byte encoding keeps only its first 256 bytes, which can
        /// split a multibyte character.
        /// </summary>
        private static byte[] ToPaddedBytes(string value, int size)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            Array.Resize(ref bytes, size);
            return bytes;
        }

        /// <summary>
        /// The limit counts UTF-16 characters, not encoded bytes; null passes unchanged, and a
        /// 128-character value throws ArgumentOutOfRangeException naming the property.
        /// </summary>
        private void EnableLength127Validation()
        {
            _validateLength = (data, name) =>
            {
                if (data is null) 
                    return data;
                if (data.Length > 127)
                    throw new ArgumentOutOfRangeException(name,"Value is too long: "+ name +"='"+ data  + "'");
                return data;
            };
        }

        private readonly UserNamePolicy _userNamePolicy;
        private readonly IPasswordEncryptor _passwordEncryptor;

        /// <summary>
        /// Delegates to the injected encryptor with no length checks; SetPassword adds those.
        /// </summary>
        public string EncryptPassword(string plainPassword) => _passwordEncryptor.EncryptPassword(plainPassword);

        /// <summary>
        /// This enumeration defines the object types for which an administrator
        /// has permissions to manage. 
        /// </summary>
        [Flags]
        private enum GLOBALOBJADMINTYPE
        {
            /// <summary>
            /// Each member is a separate bit, so any combination fits in one mask; all five
            /// together make 31.
            /// </summary>
            ADMTYPE_VARIABLE=1,
            ADMTYPE_FORMULA=2,
            ADMTYPE_FUNCTION=4,
            ADMTYPE_REPOSITORY=8,
            ADMTYPE_TASK=16
        }

        

        /// <summary>
        /// Length is checked on the plain text against the OEM minimum and maximum; the encrypted
        /// result then goes through the Password setter, so the 127-character limit applies to it
        /// as well.
        /// </summary>
        public void SetPassword(string plainPassword)
        {
            if (plainPassword is null)
                throw new ArgumentNullException(nameof(plainPassword));
            if (plainPassword.Length < _oemInformation.MinimumPasswordLength)
                throw new ArgumentException("Password is too short");
            if (plainPassword.Length  > _oemInformation.MaximumPasswordLength)
                throw new ArgumentException("Password is too long");
            
            this.Password = EncryptPassword(plainPassword);

        }
        
        private readonly IOemInformation _oemInformation;
        
    }

}
