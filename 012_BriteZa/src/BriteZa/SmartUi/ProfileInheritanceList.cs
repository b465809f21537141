/*
 * Builds an ordered list of XML profiles for one configuration type: user global, then default
 * global, then application configurations from XMLDocs.Appcfgs. For Global and Common, the
 * application part starts at UserCommonCfg and skips earlier entries. An implicit conversion hands
 * out the list itself.
 */
using System.Collections.Generic;

namespace BriteZa.SmartUi
{
	public class ProfileInheritanceList
	{
		public ConfigurationType ConfigurationType { get; private set; }

		public List<XmlProfile> Profiles { get; private set; }

		public XmlUserProfile UserGlobal => Profiles[0] as XmlUserProfile;
		public XmlUserProfile UserButtons
		{
			get
			{
				if(ConfigurationType == ConfigurationType.Global)
				{
					return Profiles[0] as XmlUserProfile;
				}
				else
				{
					// Index 2 is the first appended application configuration; as yields null when
					// it is not a user profile.
					return Profiles[2] as XmlUserProfile;
				}
			}
		}

		public ProfileInheritanceList(ConfigurationType type)
		{
			ConfigurationType = type;

			Profiles = new List<XmlProfile>
			{
				XMLDocs.UserGlobal,
				XMLDocs.DefaultGlobal
			};
			int overrideIndex = 0;

			switch (type)
			{
				case ConfigurationType.Global:
				case ConfigurationType.Common:
					// Skip the application configurations that come before UserCommon
					for (; overrideIndex < XMLDocs.Appcfgs.Count; ++overrideIndex)
					{
						// If UserCommonCfg is not in Appcfgs, the index reaches the end and no
						// application configurations are added.
						if (ReferenceEquals(XMLDocs.UserCommonCfg, XMLDocs.Appcfgs[overrideIndex]))
							break;
					}
					break;
			}

			for (; overrideIndex < XMLDocs.Appcfgs.Count; ++overrideIndex)
			{
				Profiles.Add(XMLDocs.Appcfgs[overrideIndex]);
			}
		}

		public static implicit operator List<XmlProfile>(ProfileInheritanceList list) => list.Profiles;
	}
}
