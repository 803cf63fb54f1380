// Stand-in of the host (IDE core) type UserManagement: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The user management of the stand-in host, kept in memory per project: a project has one user, its owner ("Owner",
    /// id 0), in the owners' group; groups can be added (without members); nobody logs on (the stand-in has no log-on).
    /// </summary>
    [TypeGuid("{3F0B8A4E-6C21-4D7A-9E58-2B1C7D9A0E64}")]
    [SystemInterface("PELTELOR.ElreVia.UserManagement.IUserManagement")]
    public class UserManagement : IUserManagement
    {
        readonly Dictionary<int, ProjectUsers> _projects = new Dictionary<int, ProjectUsers>();

        ProjectUsers Of(int nProjectHandle)
        {
            ProjectUsers users;
            if (!_projects.TryGetValue(nProjectHandle, out users))
            {
                users = new ProjectUsers();
                _projects[nProjectHandle] = users;
            }
            return users;
        }

        public IGroupList GetGroups(int nProjectHandle)
        {
            return Of(nProjectHandle).Groups;
        }

        public IUserList GetUsers(int nProjectHandle)
        {
            return Of(nProjectHandle).Users;
        }

        public IGroup[] GetGroupsOfUser(int nProjectHandle, int nUserId)
        {
            return Of(nProjectHandle).Groups.Where(g => g.Members.Any(u => u.Id == nUserId)).Cast<IGroup>().ToArray();
        }

        public ISession GetSession(int nProjectHandle)
        {
            return Of(nProjectHandle).Session;
        }

        class ProjectUsers
        {
            public readonly UserList Users = new UserList();
            public readonly GroupList Groups = new GroupList();
            public readonly Session Session = new Session();

            public ProjectUsers()
            {
                User owner = new User(0, "Owner");
                Users.Add(owner);
                Group owners = new Group("Owner", true);
                owners.Members.Add(owner);
                Groups.Add(owners);
            }
        }

        class User : IUser
        {
            public User(int nId, string stName)
            {
                Id = nId;
                Name = stName;
            }

            public int Id { get; private set; }

            public string Name { get; private set; }
        }

        class UserList : List<IUser>, IUserList
        {
            public new IUser this[int nUserId]
            {
                get { return this.FirstOrDefault(u => u.Id == nUserId); }
            }

            public IUser[] GetAll()
            {
                return ToArray();
            }
        }

        class Group : IGroup
        {
            public readonly List<IUser> Members = new List<IUser>();

            public Group(string stName, bool bOwnerGroup)
            {
                Name = stName;
                IsOwnerGroup = bOwnerGroup;
            }

            public Guid Id { get; } = Guid.NewGuid();

            public string Name { get; private set; }

            public string Description { get; set; }

            public bool IsOwnerGroup { get; private set; }

            public IUser[] GetAllUserMembers(bool bRecursive)
            {
                return Members.ToArray();
            }
        }

        class GroupList : IGroupList2
        {
            readonly List<Group> _groups = new List<Group>();

            public void Add(Group group)
            {
                _groups.Add(group);
            }

            public IEnumerable<Group> Where(Func<Group, bool> predicate)
            {
                return _groups.Where(predicate);
            }

            public IGroup this[string stName]
            {
                get { return _groups.FirstOrDefault(g => g.Name == stName); }
            }

            public IGroup Create(string stName)
            {
                if (this[stName] != null)
                    throw new ArgumentException("The project has a group '" + stName + "' already.", "stName");
                Group group = new Group(stName, false);
                _groups.Add(group);
                return group;
            }

            public IEnumerator<IGroup> GetEnumerator()
            {
                return _groups.Cast<IGroup>().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>Nobody logs on to a project of the stand-in: its log-on events are never raised.</summary>
        class Session : ISession
        {
            public int LoggedOnUserId
            {
                get { return -1; }
            }

            public event UserEventHandler LoggedIn
            {
                add { }
                remove { }
            }

            public event UserEventHandler LoggedOut
            {
                add { }
                remove { }
            }
        }
    }
}
