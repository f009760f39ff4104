using System;

using Microsoft.Win32;

using Lyrpack2010.Architecture.Lyrpack2010RegistrationSvc;

namespace Lyrpack2010.Architecture
{
	/// <summary>
	/// The registration is kept in the program's registry key (email, registration id and machine
	/// id) and checked against the registration service.
	/// </summary>
	public static class RegisterMethods
	{
		private const String KEY = "HKEY_LOCAL_MACHINE\\Software\\Cysafen2010\\Lyrpack2010";
		private const String EMAIL = "Email";
		private const String REGISTRATION_ID = "RegistrationId";
		private const String MACHINE_ID = "MachineId";

		/// <summary>
		/// Null when the registry cannot be read.
		/// </summary>
		public static bool? IsRegisteredLocally()
		{
			try
			{
				Guid registrationId;
				return !String.IsNullOrEmpty(ReadValue(EMAIL)) && Guid.TryParse(ReadValue(REGISTRATION_ID), out registrationId);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Null when the registration service cannot be reached.
		/// </summary>
		public static bool? IsRegistered()
		{
			return CallService(client => client.IsRegistered(ReadValue(EMAIL), ReadGuid(REGISTRATION_ID), GetMachineId()));
		}

		/// <summary>
		/// The values are stored only when the service accepts them; null when it cannot be reached.
		/// </summary>
		public static bool? Register(String email, Guid registrationId)
		{
			return CallService(client =>
			{
				Guid machineId = GetMachineId();
				bool registered = client.Register(email, registrationId, machineId);
				if (registered)
				{
					Registry.SetValue(KEY, EMAIL, email);
					Registry.SetValue(KEY, REGISTRATION_ID, registrationId.ToString());
					Registry.SetValue(KEY, MACHINE_ID, machineId.ToString());
				}
				return registered;
			});
		}

		/// <summary>
		/// The email and registration id are removed only when the service accepts; the machine id
		/// stays. Null when the service cannot be reached.
		/// </summary>
		public static bool? Deregister()
		{
			return CallService(client =>
			{
				bool deregistered = client.Deregister(ReadValue(EMAIL), ReadGuid(REGISTRATION_ID), GetMachineId());
				if (deregistered)
				{
					Registry.SetValue(KEY, EMAIL, String.Empty);
					Registry.SetValue(KEY, REGISTRATION_ID, String.Empty);
				}
				return deregistered;
			});
		}

		public static bool GetRegisteredEmail(out String email)
		{
			return TryReadValue(EMAIL, out email);
		}

		public static bool GetRegistrationId(out String registrationId)
		{
			return TryReadValue(REGISTRATION_ID, out registrationId);
		}

		private static bool? CallService(Func<RegistrationSvcClient, bool> call)
		{
			try
			{
				using (RegistrationSvcClient client = new RegistrationSvcClient())
				{
					return call(client);
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// The machine id is made once and stored with the first registration.
		/// </summary>
		private static Guid GetMachineId()
		{
			Guid machineId = ReadGuid(MACHINE_ID);
			return machineId == Guid.Empty ? Guid.NewGuid() : machineId;
		}

		private static Guid ReadGuid(String name)
		{
			Guid value;
			return Guid.TryParse(ReadValue(name), out value) ? value : Guid.Empty;
		}

		private static String ReadValue(String name)
		{
			return Registry.GetValue(KEY, name, null) as String;
		}

		private static bool TryReadValue(String name, out String value)
		{
			try
			{
				value = ReadValue(name);
			}
			catch
			{
				value = null;
			}

			return !String.IsNullOrEmpty(value);
		}
	}
}
