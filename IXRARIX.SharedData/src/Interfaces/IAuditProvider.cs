/*
 * Contract for an audit source. It runs audits over an AuditData and returns messages, hands back
 * messages, and describes its checks.
 */
using IXRARIX.SharedData.Data;
using System.Collections.Generic;

namespace IXRARIX.SharedData.Interfaces
{
    public interface IAuditProvider
    {
        List<AuditMessage> PerformAudit(AuditData data);
        List<AuditMessage> GetMessages();
        List<AuditMetaData> GetAuditMetaDatas();
    }

}
