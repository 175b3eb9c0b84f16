/*
 * Gives the program one PCO organization, created on first read and then reused.
 */
using ProPresenter.DO.PCO;

namespace ProPresenter.DO
{
    public static partial class DataVault
    {
        private static PCOOrganization _pcoOrganization;

        public static PCOOrganization PCOOrganization => _pcoOrganization ??= new PCOOrganization();
    }
}
