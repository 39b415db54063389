/*
 * Gives the backend layer player checks and personal data updates by forwarding each call to the
 * PlayerController fetched in Initialize, which must run before any other method.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Domain.Model;

namespace TaldeVex.Backend.Com
{
	public class PlayerCom : BaseCOM
	{
		private PlayerController _playerController;

		public PlayerCom ()
		{
		}

        public override void Initialize()
        {
            _playerController = ControllerRepository.GetPlayerControllerInstance();
        }

	    public bool ValidateDateOfBirth(DateTime dob)
	    {
	        // Converts the birth date to an age with CalculateAge and returns whether ValidateAge
	        // accepts that age.
	        return _playerController.ValidateAge(_playerController.CalculateAge(dob));
	    }

	    public bool ValidateGender(Player.GenderChoice gender)
	    {
	        return _playerController.ValidateGenderChoice(gender);
	    }

	    public bool UpdatePersonalData(UpdatePersonalDataArgs args)
	    {
	        return _playerController.UpdatePersonalData(args);
	    }

        /// <summary>
        /// Immutable bundle of the fields to update; each one is nullable and can be set only
        /// through the constructor.
        /// </summary>
        public class UpdatePersonalDataArgs
        {
            public UpdatePersonalDataArgs(DateTime? dob, Player.GenderChoice? gender, bool? isActivated)
            {
                Dob = dob;
                Gender = gender;
                IsActivated = isActivated;
            }

            public DateTime? Dob { get; private set; }
            
            public Player.GenderChoice? Gender { get; private set; }

            public bool? IsActivated { get; private set; }
        }
	}
}
