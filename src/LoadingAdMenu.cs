using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    public class LoadingAdMenu : CommonMenu
    {
        [SerializeField] private Image loadingImage;

        private Tweener rotateTweener;

        /// <summary>
        /// Restarts on every enable: the image fades in over 1 s and spins half a turn every 0.75 s
        /// until the menu is disabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            loadingImage.color = new Color(loadingImage.color.r, loadingImage.color.g, loadingImage.color.b, 0);
            loadingImage.DOFade(1f, 1f);
            rotateTweener = loadingImage.transform.DOLocalRotate(new Vector3(0, 0, -180), 0.75f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        }

        private void OnDisable()
        {
            rotateTweener.Kill();
        }
    }
}
