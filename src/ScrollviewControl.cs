/*
 * Drives a horizontally scrolled page list. Start counts pages from the content width, spawns one
 * page indicator per page and lights the first. Update fires an animator "Play" hint every five
 * seconds until the user has dragged, and OnContentMoved lights the indicator for the page the
 * content currently shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollviewControl : MonoBehaviour {

    public GameObject _pageTogglePrefab;
    Transform _pageTogglesPosition;
    RectTransform _container;
    int _numOfPages;
    float _startedPosition;
    GridLayoutGroup _contentGLG;
    bool _moved;
    float sectionSize;
    float _timer = 5f;

    // Use this for initialization
    void Start () {
        _container = transform.GetChild(0).GetComponent<RectTransform>();
        _contentGLG = transform.GetChild(0).GetComponent<GridLayoutGroup>();
        _pageTogglesPosition = transform.GetChild(1);
        if(_contentGLG != null)
        {
            // Two cells plus their spacing make one page: width 2000 with cell 400 and spacing 100
            // gives 2000 / 1000 = 2 pages.
            _numOfPages = Mathf.FloorToInt(_container.rect.width / ((_contentGLG.cellSize.x + _contentGLG.spacing.x) * 2));
        }
        if(_pageTogglesPosition != null)
        {
            for(int i = 0; i < _numOfPages; ++i)
            {
                Instantiate(_pageTogglePrefab, _pageTogglesPosition);
            }
        }
        _pageTogglesPosition.GetChild(0).GetChild(1).gameObject.SetActive(true);
        _startedPosition = _container.anchoredPosition.x;
        // Negative, matching the content's x as it scrolls left of its start. Width 2000 over 4
        // pages gives -(500 - 100) = -400 per page.
        sectionSize = -(_container.rect.width / _numOfPages - 100);
    }

    private void Update()
    {
        if (!_moved)
        {
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                GetComponent<Animator>().SetTrigger("Play");
                _timer = 5f;
            }
        }
    }

    int _curPage()
    {
        if(_container.anchoredPosition.x >= 0)
            return 0;

        // With sectionSize -400, x = -600 fails at i = 0 and matches i = 1, since -400 > -600 >
        // -800. Positions matching no section fall through to the last page.
        for (var i = 0; i < _numOfPages; ++i)
        {
            if (_container.anchoredPosition.x < sectionSize * i)
            {
                if (_container.anchoredPosition.x > sectionSize * (i + 1))
                {
                    return i;
                }
            }
        }

        return _numOfPages - 1;
    }

    public void OnContentMoved()
    {
        if(!_moved)
        {
            // The hint stops for good once the content has moved more than 100 units from where it
            // began.
            if(Mathf.Abs(_container.anchoredPosition.x - _startedPosition)  > 100)
            {
                _moved = true;
            }
        }

        int cur = _curPage();

        for (var i = 0; i < _numOfPages; ++i)
        {
            if (i == cur)
            {
                // Child 1 of each indicator is its highlight object.
                _pageTogglesPosition.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                _pageTogglesPosition.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }
    }
}
