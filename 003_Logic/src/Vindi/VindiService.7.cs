namespace Logic.Vindi {
    public partial class VindiService : IVindiService {
    }
}
