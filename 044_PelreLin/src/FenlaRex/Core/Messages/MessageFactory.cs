/*
 * Defines the concrete message objects handed to the message system and a factory that creates the
 * ordinary ones. GeneralMessage fixes severity, text and object Guid at construction and leaves
 * position, offset and length settable. PosGenernalMessage fills those through its constructors,
 * and CompileMessage adds a display level. HWPowerMessage carries per-module power information
 * keyed by Guid and implements none of the ordinary message members, so only its HWPowerInfos can
 * be read. MessageFactory picks GeneralMessage or CompileMessage by overload.
 */
using System;
using PelreLin.FenlaRex.Core.Interface.Message;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Messages
{
    [TypeGuid("{2FA781E5-3691-431C-9CDF-4922504ADE57}")]
    internal class GeneralMessage : IGeneralMessage
    {
        /// <summary>
        /// Length, Position and PositionOffset start at 0 unless a PosGenernalMessage constructor
        /// or a caller sets them.
        /// </summary>
        public short Length
        {
            get;
            set;
        }

        public Guid ObjectGuid
        {
            get;
            private set;
        }

        public long Position
        {
            get;
            set;
        }

        public short PositionOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Computed on every read rather than stored, so it follows whichever project is primary at
        /// that moment; with no primary project it is -1.
        /// </summary>
        public virtual int ProjectHandle
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                {
                    return -1;
                }
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        public Severity Severity
        {
            get;
            private set;
        }

        public string Text
        {
            get;
            private set;
        }

        public GeneralMessage(Severity severity, string text, Guid objectGuid)
        {
            this.Severity = severity;
            this.Text = text;
            this.ObjectGuid = objectGuid;
        }
    }

    internal class PosGenernalMessage : GeneralMessage
    {
        public PosGenernalMessage(Severity severity, string text, Guid objectGuid, long position)
            : base(severity, text, objectGuid)
        {
            this.Position = position;
        }

        /// <summary>
        /// Chains to the four-argument constructor, which sets severity, text, Guid and position,
        /// so only offset and length are set here.
        /// </summary>
        public PosGenernalMessage(Severity severity, string text, Guid objectGuid, long position, short offset, short length)
            : this(severity, text, objectGuid, position)
        {
            this.PositionOffset = offset;
            this.Length = length;
        }
    }

    internal class CompileMessage : GeneralMessage, ICompileMessage
    {
        public int DisplayLevel
        {
            get;
            private set;
        }

        public CompileMessage(Severity severity, string text, Guid objectGuid, int displayLevel)
            : base(severity, text, objectGuid)
        {
            this.DisplayLevel = displayLevel;
        }
    }

    public class HWPowerMessage : IHWPowerMessage
    {
        /// <summary>
        /// Stores the caller's dictionary itself, so later changes made through that reference are
        /// visible through HWPowerInfos.
        /// </summary>
        public HWPowerMessage(Dictionary<Guid, IModulePowerInfo> guidInfos)
        {
            this.HWPowerInfos = guidInfos;
        }

        public Dictionary<Guid, IModulePowerInfo> HWPowerInfos { get; }

        /// <summary>
        /// Each standard message member throws NotSupportedException, so reading for example Text
        /// or Severity on this object fails; only HWPowerInfos carries data.
        /// </summary>
        public int ProjectHandle
        {
            get { throw new NotSupportedException(); }
        }

        public Guid ObjectGuid
        {
            get { throw new NotSupportedException(); }
        }

        public long Position
        {
            get { throw new NotSupportedException(); }
        }

        public short PositionOffset
        {
            get { throw new NotSupportedException(); }
        }

        public short Length
        {
            get { throw new NotSupportedException(); }
        }

        public string Text
        {
            get { throw new NotSupportedException(); }
        }

        public Severity Severity
        {
            get { throw new NotSupportedException(); }
        }
    }

    [TypeGuid("{BE710C25-837A-48D3-94A9-FA9686939D9E}")]
    public class MessageFactory : IMessageFactory
    {
        public MessageFactory()
        {
        }

        public IGeneralMessage Create(Severity severity, string text, Guid objectGuid)
        {
            return new GeneralMessage(severity, text, objectGuid);
        }

        /// <summary>
        /// The overloads differ only by displayLevel: passing it yields a CompileMessage, omitting
        /// it yields a plain GeneralMessage.
        /// </summary>
        public ICompileMessage Create(Severity severity, string text, Guid objectGuid, int displayLevel)
        {
            return new CompileMessage(severity, text, objectGuid, displayLevel);
        }
    }
}
