using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using ELREVIA.Online.Services;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.OnlineManager.Tests
{
    /// <summary>
    /// The user management of a controller as the online manager (host) creates it for an online
    /// device; here the device is a controller of the test that answers each request.
    /// </summary>
    public class DeviceUserManagementTests
    {
        const uint OnlineResult = 0xFF7F;

        class Controller : IOnlineDevice
        {
            readonly Func<TaggedServiceWriter, TaggedServiceWriter> _answer;
            internal readonly List<TaggedServiceWriter> Requests = new List<TaggedServiceWriter>();

            internal Controller(Func<TaggedServiceWriter, TaggedServiceWriter> answer) { _answer = answer; }

            public bool IsConnected => true;
            public void Connect() { }
            public void Disconnect() { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
            {
                var request = (TaggedServiceWriter)service;
                Requests.Add(request);
                return new Done(new ServiceReader(_answer(request).GetContent()), asyncState);
            }

            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => ((Done)asyncResult).Reader;
        }

        class Done : IAsyncResult
        {
            internal readonly IServiceReader Reader;
            internal Done(IServiceReader reader, object state) { Reader = reader; AsyncState = state; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }

        static IDeviceUserManagement4 Create(IOnlineDevice device)
        {
            Type type = typeof(SecuritySetting).Assembly.GetType("PELTELOR.ElreVia.OnlineManager.DeviceUserManagement", true);
            return (IDeviceUserManagement4)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { device }, null);
        }

        static TaggedServiceWriter Result(TaggedServiceWriter request, ERROR error)
        {
            var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
            reply.AddDataTag(OnlineResult, ContentAlignment.Align40).Write(BitConverter.GetBytes((ushort)error));
            return reply;
        }

        static void AddUser(IComplexNodeWriter parent, string stName, uint flags)
        {
            IComplexNodeWriter user = parent.AddComplexTag(129);
            user.AddDataTag(3, ContentAlignment.Align42).Write(stName, Encoding.UTF8);
            user.AddDataTag(4, ContentAlignment.Align40).Write(flags);
            user.AddDataTag(5, ContentAlignment.Align42).Write("hash-" + stName, Encoding.ASCII);
        }

        static IEnumerable<IServiceTagReader> Tags(IServiceTagEnumerator tags)
        {
            while (tags.MoveNext())
                yield return tags.Current;
        }

        static string[] UserNamesOf(TaggedServiceWriter request)
        {
            return Tags(new ServiceReader(request.GetContent()).GetEnumerator()).Where(t => t.TagId == 129)
                .Select(u => Tags(u.GetEnumerator()).First(t => t.TagId == 3).ReadString(Encoding.UTF8)).ToArray();
        }

        [Fact]
        public void UploadDownloadAndAddUser_ExchangeTheUsersAndGroupsWithTheController()
        {
            var controller = new Controller(request =>
            {
                if (request.Service != (ushort)UMG_CMD.QUERY_LIST)
                    return Result(request, ERROR.NoError);
                var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
                reply.AddDataTag(1, ContentAlignment.Align40).Write(0u);
                reply.AddDataTag(2, ContentAlignment.Align40).Write(0u);
                AddUser(reply, "Admin", 1);
                AddUser(reply, "Operator", 2);
                IComplexNodeWriter group = reply.AddComplexTag(130);
                group.AddDataTag(3, ContentAlignment.Align42).Write("Administrators", Encoding.UTF8);
                group.AddDataTag(4, ContentAlignment.Align40).Write(0u);
                group.AddDataTag(7, ContentAlignment.Align42).Write("Admin", Encoding.UTF8);
                return reply;
            });
            IDeviceUserManagement4 management = Create(controller);

            management.Upload();
            Assert.Equal(new[] { "Admin", "Operator" }, Enumerable.Range(0, management.UserList.Count).Select(i => management.UserList[i].Name));
            Assert.Equal((DeviceUserManagementFlags)2, management.UserList[1].Flags);
            Assert.Equal(new[] { "Admin" }, management.GroupList[0].UserMembers);

            management.Download();
            TaggedServiceWriter download = controller.Requests.Last();
            Assert.Equal((ushort)UMG_CMD.SET_CONFIG, download.Service);
            Assert.Equal(new[] { "Admin", "Operator" }, UserNamesOf(download));

            management.AddOnlineUser("Service", "secret");
            TaggedServiceWriter add = controller.Requests.Last();
            Assert.Equal((ushort)UMG_CMD.Add_User, add.Service);
            Assert.Equal(new[] { "Service" }, UserNamesOf(add));
        }

        [Fact]
        public void Upload_ReadsAFullConfigurationWithASingleUser_AndReportsARestrictedReply()
        {
            Func<bool, Controller> controller = bObjectData => new Controller(request =>
            {
                var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
                AddUser(reply, "Admin", 1);
                if (bObjectData)
                    reply.AddComplexTag(131).AddDataTag(3, ContentAlignment.Align40).Write(0u);
                return reply;
            });
            IDeviceUserManagement4 management = Create(controller(true));

            management.Upload();
            Assert.Equal("Admin", management.UserList[0].Name);
            var ex = Assert.Throws<OnlineManagerException>(() => Create(controller(false)).Upload());
            Assert.Equal("The user 'Admin' may not read the user management of the controller.", ex.Message);
        }

        [Fact]
        public void RefusalsOfTheController_AreReported()
        {
            var denying = new Controller(request => Result(request, ERROR.OperationDenied));
            var ex = Assert.Throws<OnlineManagerException>(() => Create(denying).Download());
            Assert.Equal("The controller denied writing the user management.", ex.Message);

            var noAccess = new Controller(request =>
            {
                var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
                reply.AddComplexTag(0xFF82).AddDataTag(32, ContentAlignment.Align40).Write(BitConverter.GetBytes((ushort)ERROR.NoAccessRights));
                return reply;
            });
            ex = Assert.Throws<OnlineManagerException>(() => Create(noAccess).Upload());
            Assert.Equal("The user could not be authenticated at the controller.", ex.Message);
            Assert.Equal(2, noAccess.Requests.Count);
        }
    }
}
