namespace cytaLix
{
    public class AboutPanel : Singleton<AboutPanel>
    {
        protected AboutPanel() { }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
