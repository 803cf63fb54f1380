/*
 * Tracks the user logged in to a project's user-management session and turns that user into an FDT
 * UserInformation with a role. Init must run first. It binds to the project's session, reads the
 * logged-on user, decides whether the project really defines users, raises UserChanged and, when
 * FDT user management is on, makes sure the FDT groups exist. After that, login and logout events
 * update the current user and raise UserChanged again. Roles come from membership in fixed group
 * names, checked from most to least privileged.
 */
using System;
using OEMFDTContainer.Runtime;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.FdtIntegration
{
	internal class AccessControl :
		IDisposable
	{
        internal delegate void UserInformationEventHandler(UserInformation userInfo);
        internal event UserInformationEventHandler UserChanged;

		private IUser _currentUser;
		private ISession _session;

        private const string Observer = "DTM Observer";
        private const string Operator = "DTM Operator";
        private const string Maintenance = "DTM Maintenance";
        private const string Engineer = "DTM Planning Engineer";
        private const string Admin = "DTM Administrator";
        private const string OEM = "DTM OEM Service";

		/// <summary>
		/// Zero until Init sets it; every user-management lookup in this class is keyed by this
		/// handle.
		/// </summary>
		private int _nProjectHandle = 0;
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		private bool _bUsersDefined = false;
        private bool UsersDefined
		{
            get
            { 
                return _bUsersDefined;
            }
		}
        
        private FdtIntegration _fdt;

        /// <summary>
        /// With no logged-in user, the default info is returned, unless the project defines users
        /// and FDT user management is on; in that case an Observer identity is reported instead.
        /// </summary>
        public UserInformation CurrentUserInfo
        {
            get
            {
                if (_currentUser == null)
				{
					UserInformation info = FdtHelper.CreateDefaultUserInfo(null);
					if(_bUsersDefined && _fdt.UseFdtUserManagement)
					{	//no user
						info.UserName = Strings.UserRoleObserver;
						info.UserRole = UserRoleEnum.Observer;
						return info;
					}
					else
						return info;
				}
				else
					return CreateUserInfo(_currentUser);
			}
		}

        internal AccessControl(FdtIntegration fdt)
        {
            _fdt = fdt;
        }

        internal UserInformation GetUserInfo()
        {
            return new UserInformation();
        }


        /// <summary>
        /// The role is set only when FDT user management is enabled; otherwise the defaults from
        /// FdtHelper are kept. A null user yields null.
        /// </summary>
        private UserInformation CreateUserInfo(IUser iUser)
        {
            if (iUser != null)
            {
                UserInformation info = FdtHelper.CreateDefaultUserInfo(iUser.Name);
                if (_fdt.UseFdtUserManagement)
                {
                    UserRoleEnum role = this.GetUserRole(iUser);
                    info.UserRole = role;
                }
                return info;
            }
            return null;
        }

		/// <summary>
		/// The first match wins, so a user in both the planning engineer and operator groups gets
		/// PlanningEngineer. Membership in the OEM group alone, or in none of these groups, yields
		/// Observer.
		/// </summary>
		private UserRoleEnum GetUserRole(IUser iUser)
		{
			IGroup[] groups = APEnvironment.UserManagement.GetGroupsOfUser(this.ProjectHandle, iUser.Id);

			if (this.CheckContainsRole(groups, Admin))
				return UserRoleEnum.Administrator;
			if (this.CheckContainsRole(groups, Engineer))
				return UserRoleEnum.PlanningEngineer;
			if (this.CheckContainsRole(groups, Maintenance))
				return UserRoleEnum.MaintenanceTechnician;
			if (this.CheckContainsRole(groups, Operator))
				return UserRoleEnum.AdvancedOperator;
			return UserRoleEnum.Observer;
		}

		/// <summary>
		/// Group names are compared as exact, case-sensitive strings.
		/// </summary>
		private bool CheckContainsRole(IGroup[] groups, string roleName)
		{
			foreach (IGroup group in groups)
			{
				if (group.Name == roleName)
					return true;
			}
			return false;
		}

        /// <summary>
        /// Calling Init again, such as for another project, first unhooks the old session so
        /// handlers are not attached twice. _bUsersDefined is recomputed before UserChanged fires,
        /// so CurrentUserInfo at that moment already sees the project's users.
        /// </summary>
        internal void Init(int projectHandle)
		{
            _nProjectHandle = projectHandle;
			if (null != _session)
			{
				_session.LoggedIn -= OnLogin;
				_session.LoggedOut -= OnLogout;
			}
			_session = APEnvironment.UserManagement.GetSession(this.ProjectHandle);
			_session.LoggedIn += OnLogin;
			_session.LoggedOut += OnLogout;

			int userId = _session.LoggedOnUserId;
			_currentUser = APEnvironment.UserManagement.GetUsers(this.ProjectHandle)[userId]; //in the case if no user is configured
            _bUsersDefined = CheckUsersDefined();
			FireUserChanged();
            
            if(_fdt.UseFdtUserManagement)
				UpdateGroups();
		}

        /// <summary>
        /// Only missing groups are created; existing groups keep their current description.
        /// </summary>
        internal void UpdateGroups()
        {
            //ensure all FDT groups exits in project configuration
			var groups = APEnvironment.UserManagement.GetGroups(ProjectHandle) as IGroupList2;

            this.UpdateGroups(groups, Observer, Strings.FdtObserverDesc);
            this.UpdateGroups(groups, Operator, Strings.FdtOperatorDesc);
            this.UpdateGroups(groups, Maintenance, Strings.FdtMaintenanceDesc);
            this.UpdateGroups(groups, Engineer, Strings.FdtEngineerDesc);
            this.UpdateGroups(groups, Admin, Strings.FdtAdministratorDesc);
            this.UpdateGroups(groups, OEM, Strings.FdtOemServiceDesc);
		}

        /// <summary>
        /// Users count as defined when some owner group does not contain every user. For example, 4
        /// users with 3 in the owner group returns true, while 3 users all in the owner group
        /// returns false.
        /// </summary>
        internal bool CheckUsersDefined()
        {
            //Check for more than the OEM groups are defined (e.g. at least "not all users are defined within the OEM group")
            foreach (IGroup group in APEnvironment.UserManagement.GetGroups(ProjectHandle) as IGroupList2)
            {
                if (group.IsOwnerGroup)
                {
                    var usersCount = APEnvironment.UserManagement.GetUsers(ProjectHandle).GetAll().Length;
                    var groupMembers = group.GetAllUserMembers(true);
                    if (usersCount > groupMembers.Length)
                        return true;
                }
            }
            return false;
        }

        private void FireUserChanged()
		{
			// Handlers receive CurrentUserInfo, so they get the fallback identity when nobody is
			// logged in.
			if (UserChanged != null)
				UserChanged(CurrentUserInfo);
		}
		
        /// <summary>
        /// Looks the group up by name and creates it with the given description only if it is
        /// absent; returns the existing or new group.
        /// </summary>
        private IGroup UpdateGroups(IGroupList groups, string groupName, string description)
		{
			IGroup group = groups[groupName];
            if (group == null)
            {
                group = groups.Create(groupName);
                group.Description = description;			
            }
			return group;
		}

		#region IAccessControl Members

		private void OnLogin(object sender, UserEventArgs e)
		{
			_currentUser = e.User;
			int userId = e.UserId;
			FireUserChanged();
		}

		/// <summary>
		/// UserChanged fires only when a user was actually logged in; a logout with no current user
		/// changes nothing observable.
		/// </summary>
		private void OnLogout(object sender, UserEventArgs e)
		{
			if (_currentUser != null)
			{
                _currentUser = null;
                FireUserChanged();
				return;
			}
            _currentUser = null;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Detaches the handlers from the session bound by the most recent Init.
        /// </summary>
        public void Dispose()
		{
			_session.LoggedIn -= OnLogin;
			_session.LoggedOut -= OnLogout;
		}

		#endregion
        }
}
