/*
 * Base class for audit checks. A subclass sets its name, description and requires flags in its
 * constructor. ShouldPerformAudit compares those flags with the AuditManager's project feature
 * summary to decide whether the audit applies, and PerformAudit fills Messages. The base
 * PerformAudit only resets Messages, so overrides call it first and each run starts from an empty
 * list. RecordMessages then appends whatever that run collected to the manager's shared Messages
 * list.
 */
using System.Collections.Generic;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;

namespace IXRARIX.BaseDesigner.Audits
{
    public class Audit
    {
        public string DisplayName;
        public string Description;
        public bool canIgnore;
        /// <summary>
        /// Each requires flag defaults to false, and a false flag puts no condition on the project.
        /// An audit that sets none of them runs whenever a manager exists and Ignored is false.
        /// </summary>
        protected bool requiresConnections;
        protected bool requiresNlight;
        protected bool requiresNetworkDevices;
        protected bool requiresNlightAir;
        protected bool requiresDC2DC;
        protected bool requiresFresco;
        protected bool requiresEXT150;
        protected bool requiresNURI;
        protected bool requiresNDTC;
        protected bool requiresSensorSwitchAir;
        protected bool requiresRF;
        protected bool requiresSensorSwitch;

        public List<AuditMessage> Messages = new List<AuditMessage>();

        public bool Ignored;

        /// <summary>
        /// The nested checks form one AND: every flag that is set must be matched by its project
        /// feature, and any unmet one falls through to the final false. For example, with
        /// requiresFresco set and projectHasFresco false, the result is false whatever the other
        /// flags say.
        /// </summary>
        public virtual bool ShouldPerformAudit(AuditManager AuditMgr)
        {
            if (AuditMgr == null || Ignored)
                return false;

            if (!requiresConnections || AuditMgr.ConnectionMgr != null)
            {
                if (!requiresNlight || AuditMgr.projectHasNlight)
                {
                    if (!requiresNetworkDevices || AuditMgr.projectHasNetworkDevices)
                    {
                        if (!requiresNlightAir || AuditMgr.projectHasNlightAir)
                        {
                            if (!requiresDC2DC || AuditMgr.projectHasDC)
                            {
                                if (!requiresFresco || AuditMgr.projectHasFresco)
                                {
                                    if (!requiresEXT150 || AuditMgr.projectHasEXT150)
                                    {
                                        if (!requiresNURI || AuditMgr.projectHasNURI)
                                        {
                                            if (!requiresNDTC || AuditMgr.projectHasNDTC)
                                            {
                                                if (!requiresSensorSwitchAir || AuditMgr.projectHasSensorSwitchAir)
                                                {
                                                    // RF needs both the user's EnableRFFeatures setting
                                                    // and projectHasnLightAirAccessPoint on the manager.
                                                    if (!requiresRF || (IXRARIX.Project.Project.Instance.settings.User.EnableRFFeatures && AuditMgr.projectHasnLightAirAccessPoint))
                                                    {
                                                        if (!requiresSensorSwitch || AuditMgr.projectHasSensorSwitch)
                                                        {
                                                            return true;
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        public virtual void PerformAudit(AuditManager AuditMgr)
        {
            ClearMessages();
        }

        public void ClearMessages()
        {
            // A new list is assigned instead of clearing the old one, so a list reference taken
            // before the reset keeps its earlier messages.
            Messages = new List<AuditMessage>();
        }

        public void RecordMessages(AuditManager AuditMgr)
        {
            if (Messages != null && Messages.Count > 0)
                AuditMgr.Messages.AddRange(Messages);
        }
    }
}
