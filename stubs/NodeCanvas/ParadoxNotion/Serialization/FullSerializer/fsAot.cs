// Stand-in for FullSerializer's AOT support: the member table an AOT converter was generated for,
// and the check that it still matches the model type.
using System;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public interface fsIAotConverter
    {
        Type ModelType { get; }

        fsAotVersionInfo VersionInfo { get; }
    }

    public struct fsAotVersionInfo
    {
        public struct Member
        {
            public string MemberName;
            public string JsonName;
            public string StorageType;
            public string OverrideConverterType;
        }

        public bool IsConstructorPublic;
        public Member[] Members;
    }

    public static class fsAotCompilationManager
    {
        public static bool IsAotModelUpToDate(fsMetaType a_currentModel, fsIAotConverter a_aotModel)
        {
            var info = a_aotModel.VersionInfo;
            if (a_currentModel.IsDefaultConstructorPublic != info.IsConstructorPublic) { return false; }

            var members = info.Members ?? new fsAotVersionInfo.Member[0];
            var properties = a_currentModel.Properties;
            if (properties.Length != members.Length) { return false; }

            // This stub matches members by position and never checks OverrideConverterType.
            // FullSerializer looks each property up in the member table in any order and compares
            // all four fields. A null Members array reads as empty here, where FullSerializer
            // reads Members.Length directly.
            for (int i = 0; i < members.Length; i++)
            {
                var property = properties[i];
                if (members[i].MemberName != property.MemberName || members[i].JsonName != property.JsonName ||
                    members[i].StorageType != fsTypeNames.CSharpName(property.StorageType))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
